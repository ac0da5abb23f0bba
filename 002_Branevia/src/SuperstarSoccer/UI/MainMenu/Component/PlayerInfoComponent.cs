using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;

using UnityEngine;
using UnityEngine.UI;

using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.UI.Component;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    /// <summary>
    /// Refreshes the player header each time the menu element is shown. It shows the club icon, the
    /// player name and the player level, all read from the profile.
    /// </summary>
    public class PlayerInfoComponent : MainMenuGeneric
    {
		#region Inspector
		public Text PlayerNameLabel;
		public Text PlayerLevelLabel;
		public Image PlayerClubImage;
		public bool UseLongPlayerLevel;
		#endregion

		#region Monobehaviour
		protected override void OnShow()
		{
			// The base show logic runs before the labels are filled.
			base.OnShow();

			UpdateClubIcon();
			UpdatePlayerName();
			UpdatePlayerLevel();
		}

		#endregion

		#region Private Methods
		private void UpdateClubIcon()
		{
			var t_teamClub = ProfileFacade.GetPlayerClubID();
			// A negative club id means no club, so the icon is hidden instead of being given a
			// sprite.
			if (t_teamClub < 0)
			{
				PlayerClubImage.gameObject.SetActive(false);
			}
			else
			{
				PlayerClubImage.gameObject.SetActive(true);
				// The last argument is true only when the player's club equals the current
				// champion club.
				PlayerClubImage.sprite = MainMenuSprites.GetClubSprite((EPlayerClub)t_teamClub,
																	   true, 
                                                                       Profile.View.ProfilePlatformSync.GetCurrentChampionClub() == t_teamClub);
			}
		}

		private void UpdatePlayerName()
		{
			var t_playerName = ProfileFacade.GetPlayerName(true);
			if (string.IsNullOrEmpty(t_playerName))
			{
				// An empty or null profile name falls back to the generic localized name, so the
				// label is never blank. It is then uppercased invariantly.
				t_playerName = LocalizationFacade.GetGenericPlayerName();
			}
			
			PlayerNameLabel.text = t_playerName.ToUpperInvariant();
		}

		private void UpdatePlayerLevel()
		{
			var t_playerLevel = ProfileFacade.GetPlayerLevel();

			// The UseLongPlayerLevel flag, set in the Inspector, picks between the localized long
			// form and the bare number.
			if (UseLongPlayerLevel) 
			{
				PlayerLevelLabel.text = LocalizationFacade.GetPlayerLevelText (t_playerLevel);
			} 
			else 
			{
				PlayerLevelLabel.text = ProfileFacade.GetPlayerLevel ().ToString ();
			}
		}
		#endregion
	}
}
