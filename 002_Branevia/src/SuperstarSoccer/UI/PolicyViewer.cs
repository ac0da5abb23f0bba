using Branevia.SuperstarSoccer.UI.MainMenu.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI
{
	/// <summary>
	/// Shows the terms of use or the privacy policy. ShowPolicyScreen opens the policy screen; its
	/// controller then puts the page in a web view inset into the screen's frame. A web view is a
	/// renderer, so here it is only the page and the frame it would be drawn in.
	/// </summary>
	public static class PolicyViewer
	{
		public enum PolicyType
		{
			TermsOfUse,
			PrivacyPolicy
		}

		private static bool s_visible;
		private static PolicyType s_policy;
		private static Rect s_frame;

		public static void ShowPolicyScreen(PolicyType p_policy)
		{
			PolicyViewerScreenController.PolicyToShow = p_policy;
			ScreensManager.ShowScreen(EScreenType.PolicyViewer);
		}

		/// <summary>
		/// Insets are pixels from each screen edge; one reaching past its edge counts as 0.
		/// </summary>
		public static void ShowPolicy(PolicyType p_policy, int p_left, int p_right, int p_top, int p_bottom)
		{
			p_left = Mathf.Max(0, p_left);
			p_right = Mathf.Max(0, p_right);
			p_top = Mathf.Max(0, p_top);
			p_bottom = Mathf.Max(0, p_bottom);

			s_policy = p_policy;
			s_frame = new Rect(p_left, p_bottom, Mathf.Max(0, Screen.width - p_left - p_right), Mathf.Max(0, Screen.height - p_top - p_bottom));
			s_visible = true;
		}

		public static void Hide()
		{
			s_visible = false;
		}
	}
}
