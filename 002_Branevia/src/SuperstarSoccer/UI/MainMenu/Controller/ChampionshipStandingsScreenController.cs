/*
 * Shows the final championship standings, using the live championship or, when there is none or
 * simulation is asked for, a finished one simulated from the inspector's place and captain.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.View.Championship;
using UnityEngine;


namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	public class ChampionshipStandingsScreenController : BaseScreenController
	{
		/// <summary>
		/// Inspector test settings; SimulateVictory is reset on every enable.
		/// </summary>
		public bool SimulateVictory = false;
		public int SimulatedPlace = 1;
		public CharacterModel SimulatedCaptain = CharacterModel.Finn;
        public ChampionshipStandingsView StandingsView;

        private void Awake()
        {
            StandingsView.Initialize();
        }

        protected override void OnEnable()
		{
			base.OnEnable();

			SimulateVictory = false;
		}
		
		protected override void OnScreenSpawned(Model.BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);
			
			SinglePlayerChampionshipController champMdl = GameFlowFacade.Championship;
			
			// Falls back to a simulated finished championship, so the view always gets a model
			// even outside the normal flow.
			if (GameFlowFacade.Championship == null || SimulateVictory)
			{
				Debug.LogWarning("[ChampionshipTrophyScreenController::OnScreenSpawned] Simulating championship because wrong flow or asked to.");
				champMdl = SinglePlayerChampionshipController.GetSimulatedFinishedChampionship(SimulatedPlace, SimulatedCaptain);
			}

            StandingsView.SetupStandings(champMdl);
		}
	}
}
