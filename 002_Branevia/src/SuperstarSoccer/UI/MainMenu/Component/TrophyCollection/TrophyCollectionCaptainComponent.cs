/*
 * Drives one captain tile in the trophy collection. `Initialize` assigns the captain and prunes
 * the portrait children down to that captain's. `SetupButton` switches the frame style and the
 * locked or regular base. `SelectCaptain` drives the animator. Clicks are forwarded through a
 * static signal while the component is enabled.
 */
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.TrophyCollection
{
	public class TrophyCollectionCaptainComponent : MonoBehaviour
	{
		/// <summary>
		/// Static, so one signal is shared by every tile; listeners tell tiles apart by the
		/// dispatched captain.
		/// </summary>
		public static Signal<CharacterModel> OnCaptainClicked = new Signal<CharacterModel>();
		public CharacterModel Captain { get; private set; }

		public GameObject RegularBaseGO;
		public GameObject LockedBaseGO;
		public GameObject PadlockGO; // separated from the locked base b/c of the player selection animation.

		public ColorFromMenuPalette RegularBGColorChanger;
		public ColorFromMenuPalette LockedBGColorChanger;

		public Image CaptainFrame;
		public SignalButtonComponent CaptainButton;

		private Animator m_animatorCache;
		/// <summary>
		/// The Animator is looked up lazily on first use and cached afterwards.
		/// </summary>
		private Animator m_animator { get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); } }

		#region Unity Interface
		private void OnEnable()
		{
			// Subscribing on enable and unsubscribing on disable keeps disabled tiles from
			// dispatching.
			CaptainButton.OnButtonPress.AddListener(HandleButtonClick);
		}

		private void OnDisable()
		{
			CaptainButton.OnButtonPress.RemoveListener(HandleButtonClick);
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Destroys portraits for other captains, so a tile can be initialized only once
		/// meaningfully; a second call with another captain finds its portrait already gone.
		/// </summary>
		public void Initialize(CharacterModel p_myCaptain)
		{
			Captain = p_myCaptain;

			RegularBGColorChanger.Captain = p_myCaptain;
			LockedBGColorChanger.Captain = p_myCaptain;

			string captainKey = CharacterEnums.GetCaptainKey(p_myCaptain);
			CleanupCaptainPortraits(RegularBaseGO.transform, captainKey);
			CleanupCaptainPortraits(LockedBaseGO.transform, captainKey);
		}

		public void SetupButton(bool p_isLocked, bool p_isGolden)
		{
			SetupFrame(p_isGolden ? ECaptainFrameType.Golden : ECaptainFrameType.Regular);
			RegularBaseGO.SetActive(!p_isLocked);
			LockedBaseGO.SetActive(p_isLocked);
			// The padlock follows the locked state but is a separate object from the locked base.
			PadlockGO.SetActive(p_isLocked);
		}

		public void SelectCaptain(bool p_select)
		{
			m_animator.SetBool("Selected", p_select);
			// Hover is reset on every selection change so a stale hover state does not linger.
			m_animator.SetBool("Hover", false);
		}
		#endregion

		#region Private Methods
		private void CleanupCaptainPortraits(Transform p_parent, string p_keepCaptainKey)
		{
			Transform child = null;
			for(int i = 0; i < p_parent.childCount; i++)
			{
				child = p_parent.GetChild(i);
				// Child names are matched to the captain key ignoring case; every non-matching
				// child is destroyed. Unity defers `Destroy` to the end of the frame, so
				// `childCount` and indices stay stable during this loop.
				if (child.name.Equals(p_keepCaptainKey, System.StringComparison.InvariantCultureIgnoreCase))
				{
					child.gameObject.SetActive(true);
				}
				else
				{
					Destroy(child.gameObject);
				}
			}
		}

		private void SetupFrame(ECaptainFrameType p_frameType)
		{
			MenuCaptainFramePalettes.FramePalette palette = MenuCaptainFramePalettes.GetFramePalette(p_frameType);
			CaptainFrame.color = palette.FrameColor;
			CaptainFrame.material = palette.FrameMaterial;
		}

		private void HandleButtonClick()
		{
			OnCaptainClicked.Dispatch(Captain);
		}
		#endregion
	}
}
