/*
 * Handles the debug menu's custom actions by changing the player profile: adding coins, unlocking
 * all captains, stadiums or items, and skipping or resetting onboarding. After the switch, the
 * profile is saved if it is dirty, for every action, including ones that match no case.
 */
using UnityEngine;

using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Sound;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class DebugMenuController : BaseScreenController
    {
        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            switch(p_action)
            {
                case ECustomAction.DebugLotsOfMoney:
                    // Adds a fixed 50000 coins on each press; pressing again adds another 50000.
                    ProfileFacade.AddCoins(50000);
                    break;
                case ECustomAction.DebugAllCaptains:
                    ProfileFacade.UnlockAllCaptains();
                    break;
                case ECustomAction.DebugAllStadiums:
                    ProfileFacade.UnlockAllStadiums();
                    break;
                case ECustomAction.DebugAllItems:
                    ProfileFacade.UnlockAllItems();
                    break;
                case ECustomAction.DebugSkipTutorial:
                    ProfileFacade.SetOnboardingComplete();
                    break;
                case ECustomAction.DebugResetTutorial:
                    ProfileFacade.ResetOnboarding();
                    break;
            }

            // save
            ProfileFacade.SaveProfileIfDirty();
        }
    }

}
