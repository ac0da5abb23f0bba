/*
 * An Image that shows a club's sprite, in mini or full size, and uses the champion variant when
 * the current week's club info marks that club as champion.
 */
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine.UI;

namespace Assets._Project.Scripts.SuperstarSoccer.UI
{
	public class ClubImage : Image
	{
		public bool Mini;

		public void Load(EPlayerClub pClubId)
		{
			sprite = MainMenuSprites.GetClubSprite(pClubId, Mini, ProfilePlatformSync.CurrentWeekClubInfo.IsClubChampion(pClubId));
		}
	}
}
