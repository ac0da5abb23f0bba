/*
 * Lets the player pick a stadium and writes the choice into the StadiumSelectData passed at spawn,
 * or into a shared fallback when none is passed. The selector is initialised once at Start with
 * every stadium and a matching locked flag. Each selection updates the selector and the art. Only
 * owned stadiums or Random are stored and enable the last flow button.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using System.Collections.Generic;
	using Component;
	using Match;
	using Model;
	using Profile;
	using Screen;
	using UnityEngine;

	public class StadiumScreenController : Common.Controller.BaseScreenController
	{
		/// <summary>
		/// Static, so the selection target is shared across instances; it is reassigned on every
		/// spawn.
		/// </summary>
		private static StadiumSelectData m_stadiumData;
		/// <summary>
		/// Fallback target for spawns without data. Because it is static, its value carries over
		/// between spawns.
		/// </summary>
		private static StadiumSelectData m_dummyStadiumData = new StadiumSelectData();

		[Header("Components")]
		public StadiumSelectComponent StadiumSelector;
		public StadiumArtComponent StadiumArt;

		[Header("Art Component Configuration")]
		public float TouchScrollFactor = 1f;
		public float MinSnapStartSpeed = 3f;
		public float ButtonClickSnapDuration = 0.5f;

		/// <summary>
		/// Parallel to MatchEnums.AllStadiums: entry i is true when stadium i is not owned.
		/// </summary>
		private List<bool> m_cachedLockedStadiumList = new List<bool>();

		private void Start()
		{
			GenerateLockedStadiumList();
			StadiumSelector.Initialize(MatchEnums.AllStadiums, m_cachedLockedStadiumList);
		}

		protected override void OnScreenSpawned(Model.BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);

			// p_data must be a StadiumSelectData; the as-cast yields null for any other type.
			if(p_data != null)
				m_stadiumData = p_data as StadiumSelectData;
			else
				m_stadiumData = m_dummyStadiumData;

			StadiumSelector.OnStadiumSelected.AddListener(OnStadiumSelected);

			StadiumSelector.SelectStadium(m_stadiumData.StadiumModel);
			StadiumArt.ShowStadium(m_stadiumData.StadiumModel);
		}

		protected override void OnScreenDespawned()
		{
			base.OnScreenDespawned();

			StadiumSelector.OnStadiumSelected.RemoveListener(OnStadiumSelected);
		}

		private void GenerateLockedStadiumList()
		{
			StadiumModel[] allStadiums = MatchEnums.AllStadiums;

			// Cleared first so that repeated calls do not append a second set of flags.
			m_cachedLockedStadiumList.Clear();

			for(int count = 0; count < allStadiums.Length; count++)
			{
				m_cachedLockedStadiumList.Add(!ProfileFacade.HasStadium(allStadiums[count]));
			}
		}

		private void OnStadiumSelected(StadiumModel p_stadium)
		{
			StadiumSelector.SelectStadium(p_stadium);
			StadiumArt.ShowStadium(p_stadium);

			// An unowned stadium is still shown but not stored. The data keeps the last valid
			// pick, and the last flow button is disabled.
			if(ProfileFacade.HasStadium(p_stadium) || p_stadium == StadiumModel.Random)
			{
				m_stadiumData.StadiumModel = p_stadium;
				ScreensManager.EnableFlowButtons(true, true, true);
			}
			else
			{
				ScreensManager.EnableFlowButtons(true, true, false);
			}
		}
	}
}
