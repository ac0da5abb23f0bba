/*
 * Shows a captain's trophy at a given level by passing the same captain and level to both the
 * model container and the description component, which keeps the two in step.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View.Championship
{
	public class ChampionshipTrophyView : MonoBehaviour
	{
		#region Fields
		public ChampionshipTrophyModelComponent TrophyContainer;
		public ChampionshipTrophyDescriptionComponent TrophyDescription;
		#endregion

		#region Public Methods
		public void ShowCaptainTrophy(CharacterModel p_captain, int p_trophyLevel)
		{
			TrophyContainer.ShowCaptainTrophy(p_captain, p_trophyLevel);
			TrophyDescription.ShowTrophyDescription(p_captain, p_trophyLevel);
		}
		#endregion
	}
}
