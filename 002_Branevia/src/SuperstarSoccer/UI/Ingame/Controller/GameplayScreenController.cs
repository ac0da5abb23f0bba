/*
 * Wires the in-match pause button while this screen is spawned. A press opens the pause screen,
 * pauses time through TimescaleManager, hides the virtual controls and dispatches the pause signal
 * with true.
 */
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.EndMatch;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;

namespace Branevia.SuperstarSoccer.UI.Ingame.Controller
{
    public class GameplayScreenController : BaseScreenController
    {
        public SignalButtonComponent PauseButtonComponent;

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            this.PauseButtonComponent.OnButtonPress.AddListener(this.OnPauseButtonPress);
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            this.PauseButtonComponent.OnButtonPress.RemoveListener(this.OnPauseButtonPress);
        }

        private void OnPauseButtonPress()
        {
            // The listener is dropped first, so further presses do nothing until OnScreenSpawned
            // adds it again when the screen is spawned anew.
            this.PauseButtonComponent.OnButtonPress.RemoveListener(this.OnPauseButtonPress);

            ScreensManager.ShowScreen(EScreenType.Pause);
            TimescaleManager.Pause(true);
            VirtualIncontrolsView.HideAllControls();
            Signals.Match.OnPauseScreen.Dispatch(true);
        }
    }
}
