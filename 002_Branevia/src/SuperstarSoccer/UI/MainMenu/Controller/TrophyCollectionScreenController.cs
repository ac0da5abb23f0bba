/*
 * Shows gold, silver and bronze championship counts for one captain at a time. Each spawn starts
 * with the first captain in the configured order, and the display switches when the view reports a
 * captain selection. A remembered last-shown captain skips repeated profile lookups for the same
 * captain.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using System.Collections.Generic;
	using Balance.Character;
	using Profile;
	using UnityEngine;
	using View;

	public class TrophyCollectionScreenController : Common.Controller.BaseScreenController
	{
		public TrophyCollectionScreenView TrophyView;

		[Header("Captain Order (fills column 1/2, then 4/3)")]
		public List<CharacterModel> CaptainOrder;

		private CharacterModel m_lastShownCaptain = CharacterModel.None;

		private void Start()
		{
			TrophyView.Initialize(CaptainOrder);
		}

		protected override void OnScreenSpawned(Model.BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);

			// Reset so that the first captain is always refreshed on spawn, even if it was the
			// last one shown before.
			m_lastShownCaptain = CharacterModel.None;

			TrophyView.Setup();
			ShowCaptainTrophies(CaptainOrder[0]);

			TrophyView.OnCaptainSelected.AddListener(HandleCaptainSelected);
		}

		protected override void OnScreenDespawned()
		{
			base.OnScreenDespawned();
			TrophyView.OnCaptainSelected.RemoveListener(HandleCaptainSelected);
		}

		private void ShowCaptainTrophies(CharacterModel p_captain)
		{
			// None is never treated as already shown, so selecting None still queries the profile.
			if(m_lastShownCaptain == p_captain && m_lastShownCaptain != CharacterModel.None)
			{
				return;
			}

			m_lastShownCaptain = p_captain;

			int gold = ProfileFacade.GetNumberOfGoldChampionships(p_captain);
			int silver = ProfileFacade.GetNumberOfSilverChampionships(p_captain);
			int bronze = ProfileFacade.GetNumberOfBronzeChampionships(p_captain);

			TrophyView.SelectCaptain(p_captain, gold, silver, bronze);
		}

		private void HandleCaptainSelected(CharacterModel p_captain)
		{
			ShowCaptainTrophies(p_captain);
		}
	}
}
