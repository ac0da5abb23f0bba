/*
 * Shows the policy popup through its Animator until the player accepts. The static CheckShowPopup
 * needs Awake to have stored the animator first; the buttons hide the popup after opening a policy
 * or saving acceptance.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Profile;

namespace Branevia.SuperstarSoccer.UI.Common.Controller
{
	public class AcceptPoliciesPopupController : MonoBehaviour
	{
		static Animator m_animator;

		void Awake()
		{
			m_animator = GetComponent<Animator>();
		}

		public static void CheckShowPopup()
		{
			// Players who have already accepted never see the popup.
			if (ProfileFacade.HasAcceptedPolicies())
				return;

			m_animator.SetBool("Show", true);
		}

		public void Hide()
		{
			m_animator.SetBool("Show", false);
		}

		public void ShowTerms()
		{
			PolicyViewer.ShowPolicyScreen(PolicyViewer.PolicyType.TermsOfUse);
			Hide();
		}

		public void ShowPrivacy()
		{
			PolicyViewer.ShowPolicyScreen(PolicyViewer.PolicyType.PrivacyPolicy);
			Hide();
		}

		public void Accept()
		{
			// Acceptance is saved before hiding, so later checks skip the popup.
			ProfileFacade.SetAcceptedPolicies(true);
			Hide();
		}
	}
}
