/*
 * Drives a popup for a club's season win through one scene instance held in static fields. Show
 * fills the season label and the club ribbon and sets the animator's Show flag. Hide clears that
 * flag. GoToClubs hides the popup and opens the Club screen only from the Title screen.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Common.Controller
{
	public class ClubChampionPopupController : MonoBehaviour {

		private static ClubChampionPopupController m_instance = null;
		private static Animator m_animator;

		public Text SeasonLabel;
		public ChooseClubScreenChoiceComponent ClubRibbon;

		/// <summary>
		/// Show relies on an Awake having run first, because m_instance starts null and Show does
		/// not check it.
		/// </summary>
		void Awake()
		{
			m_instance = this;
			m_animator = GetComponent<Animator>();
		}

		public static void Show(int p_season, int p_clubId) {
			m_instance.SeasonLabel.text = LocalizationFacade.GetClubSeasonText(p_season);
			m_instance.ClubRibbon.SetupChoice(p_clubId, false);
			m_animator.SetBool("Show", true);
		}

		public void Hide() {
			m_animator.SetBool("Show", false);
		}

		public void GoToClubs() {
			Hide();
			if(ScreensManager.CurrentScreen==EScreenType.Title)
				ScreensManager.ShowScreen(EScreenType.Club);
		}
	}
}
