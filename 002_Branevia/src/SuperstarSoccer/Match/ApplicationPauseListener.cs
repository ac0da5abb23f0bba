/*
 * When the app is suspended on the main menu or during a match that hasn't ended, it shows the
 * pause screen, stops time, hides the virtual controls and signals the pause.
 */
namespace Branevia.SuperstarSoccer.Match {
	using Branevia.SuperstarSoccer.UI;
	using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
	using Branevia.SuperstarSoccer.UI.MainMenu.Model;
	using Branevia.SuperstarSoccer.UI.MainMenu.Screen;


	using Branevia.SuperstarSoccer.Signals;

	using UnityEngine;

	public class ApplicationPauseListener : MonoBehaviour {
		private bool IsCurrentScreenPausable {
			get {
				return ( ScreensManager.CurrentScreen == EScreenType.MainMenu || ScreensManager.CurrentScreen == EScreenType.Gameplay ) && !MatchController.MatchHasEnded;
			}
		}

		void Pause() {
			ScreensManager.ShowScreen(EScreenType.Pause, null);
			TimescaleManager.Pause(true);
			VirtualIncontrolsView.HideAllControls();
			Match.OnPauseScreen.Dispatch(true);
		}

		void OnApplicationPause(bool p_paused) {
			// Only the suspending call acts. On resume, when p_paused is false, nothing happens,
			// so the player comes back to the pause screen.
			if ( p_paused && IsCurrentScreenPausable ) {
				Pause();
			}
		}
	}
}
