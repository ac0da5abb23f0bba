/*
 * Screen controller that, when its screen spawns, runs the base spawn handling and then resolves
 * the local player's name, substituting a localized generic name when the profile returns null or
 * empty.
 */
using UnityEngine;
using Branevia.SuperstarSoccer;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.View;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.AttachableItems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class CollectionScreenController : BaseScreenController
    {
        [Header("Components")]
        public PlayerInfoComponent PlayerInfo;

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);
            string playerName = ProfileFacade.GetPlayerName(true);
            // Both a null and an empty name take the generic fallback, so a name is always
            // available after this check.
            if(string.IsNullOrEmpty(playerName))
            {
                // This really never should happen...
                playerName = LocalizationFacade.GetGenericPlayerName();
            }
        }
    }
}
