/*
 * Shows the policy chosen in the static PolicyToShow inside a screen area marked by two corner
 * transforms. The corners are converted through the UI camera into pixel margins from each screen
 * edge. The viewer is hidden on despawn, and the screen closes itself on application pause.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using Model;
	using Screen;
	using UnityEngine;

	public class PolicyViewerScreenController : Common.Controller.BaseScreenController
	{
		/// <summary>
		/// Must be set before the screen is shown; the title screen sets it just before ShowScreen.
		/// </summary>
		public static PolicyViewer.PolicyType PolicyToShow;

		public Transform BottomleftCorner;
		public Transform TopRightCorner;
		public Camera UICamera;

		protected override void OnScreenSpawned(BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);

			Vector3 bottomLeft = UICamera.WorldToScreenPoint(BottomleftCorner.position);
			Vector3 topRight = UICamera.WorldToScreenPoint(TopRightCorner.position);

			int left = Mathf.RoundToInt(bottomLeft.x);
			// Right and top margins are measured from the far edges: on a 1080-pixel-wide screen
			// with the top-right corner at x 1000, the right margin is 80.
			int right = Mathf.RoundToInt(Screen.width - topRight.x);
			int bottom = Mathf.RoundToInt(bottomLeft.y);
			int top = Mathf.RoundToInt(Screen.height - topRight.y);

			PolicyViewer.ShowPolicy(PolicyToShow, left, right, top, bottom);
		}

		protected override void OnScreenDespawned()
		{
			base.OnScreenDespawned();
			PolicyViewer.Hide();
		}

		private void OnApplicationPause(bool p_pause)
		{
			// p_pause is not checked, so both pausing and resuming close the viewer while it is
			// spawned.
			if(m_isViewSpawned)
			{
				ScreensManager.CloseScreen(EScreenType.PolicyViewer);
			}
		}
	}
}
