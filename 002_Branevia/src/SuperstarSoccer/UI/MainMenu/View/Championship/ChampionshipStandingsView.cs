/*
 * Fills the final standings list and shows the player's captain model. Row i gets the i-th captain
 * from the championship's standings order together with that captain's goal count, and the row
 * holding the player's captain is flagged. The captain is then instantiated in CharacterSpawner
 * and its animator receives CharacterSpawnerTrigger.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	public class ChampionshipStandingsView : MonoBehaviour
	{
		#region Fields
		public List<ChampionshipStandingsComponent> StandingsList = new List<ChampionshipStandingsComponent>();

		public CharacterContainerComponent CharacterSpawner;
		public string CharacterSpawnerTrigger = "CharacterSelectIdle";
		#endregion

		#region Public Methods

		public void Initialize()
		{
			foreach(ChampionshipStandingsComponent standingsComp in StandingsList)
			{
				standingsComp.Initialize();
			}
		}

		public void SetupStandings(SinglePlayerChampionshipController p_championship)
		{
			Balance.Character.CharacterModel[] standingsCaptains = p_championship.GetChampionshipStandings();
			// The array is indexed by the UI row count, so GetChampionshipStandings must return at
			// least as many captains as StandingsList has rows.
			for (int i = 0; i < StandingsList.Count; ++i)
			{
				int goals = p_championship.GetNumberOfGoals(standingsCaptains[i]);
				StandingsList[i].ShowCaptainStandings(standingsCaptains[i], goals, standingsCaptains[i] == p_championship.PlayerTeam.Captain);
			}

			CharacterSpawner.InstantiateCharacter(
				p_championship.PlayerTeam.Captain, p_championship.PlayerTeam.Captain, 
				false, null);
			CharacterSpawner.SetAnimatorTrigger(CharacterSpawnerTrigger);
		}
		#endregion
	}
}
