/*
 * Runs the club choice screen: on spawn it reads the player's club into the view's data and
 * listens for a join press; a press changes the club and closes the screen. If the player is in no
 * club yet, the bottom flow buttons are kept from showing and disabled, so picking a club is the
 * only way on.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.View;


namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class ChooseClubScreenController : BaseScreenController
    {
        public ChooseClubScreenView ChooseClubView;

        protected override void OnScreenSpawned(Model.BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            // If not in a club, prevent bottom buttons from showing
            if (!ProfileFacade.IsInClub())
            {
                ScreensManager.PreventFlowButtonsFromShowing();
                ScreensManager.EnableFlowButtons(false, false, false);
            }

            // Update current screen information
            ChooseClubScreenData data = new ChooseClubScreenData
            {
                PlayerClubId = ProfileFacade.GetPlayerClubID()
            };

            // Set the initial state of the screen
            ChooseClubView.SetupChooseClubScreen(data);

            ChooseClubView.OnJoinButtonPress.AddListener(HandleSwitchClubButton);
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            ChooseClubView.OnJoinButtonPress.RemoveListener(HandleSwitchClubButton);
        }

        private void HandleSwitchClubButton(int p_clubId)
        {
            // The club is changed before the screen closes, so anything built on close sees the
            // new club.
            ProfileFacade.ChangeClub(p_clubId);

            // Unsubscribes at once so a second press before despawn cannot change the club again;
            // the despawn removal does nothing extra for a UnityEvent listener that is already
            // gone.
            ChooseClubView.OnJoinButtonPress.RemoveListener(HandleSwitchClubButton);

            // Close screen
            ScreensManager.CloseScreen(EScreenType.ClubChoose, true);
        }
    }
}
