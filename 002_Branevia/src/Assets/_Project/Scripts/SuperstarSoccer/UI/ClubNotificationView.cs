/*
 * A notification entry that runs the base display and then fills its club image with the player's
 * own club, cast from the profile's club id.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.UI;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine;

namespace Assets._Project.Scripts.SuperstarSoccer.UI
{
	public class ClubNotificationView : NotificationItemView
	{
		public ClubImage Image;

		public override void Show(NotificationView.NotificationItem item)
		{
			base.Show(item);

			Image.Load((EPlayerClub)ProfileFacade.GetPlayerClubID());
		}
	}
}
