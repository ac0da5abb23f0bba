/*
 * Shows the player's total coin count through ProfileStatDynamicView. Static Show and Hide reach
 * the instance set in the last Awake, so they need a PlayerCoinsView to have awakened before they
 * are called.
 */
using Branevia.SuperstarSoccer.Profile;

namespace Branevia.SuperstarSoccer.UI
{
	public class PlayerCoinsView : ProfileStatDynamicView
	{
		private static PlayerCoinsView _instance;

		protected override void Awake()
		{
			base.Awake();
			_instance = this;
		}

		public static void Show(bool pHold = false)
		{
			_instance.StartShow(pHold);
		}

		public static void Hide()
		{
			_instance.StartHide();
		}

		protected override int GetProfileStatValue()
		{
			return ProfileFacade.GetTotalCoins();
		}
	}
}
