using UnityEngine;
using UnityEngine.EventSystems;

using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	/// <summary>
	/// Represents the mute button options to that a match fan can mute instant messages of the opponent team
	/// </summary>
	public class CannedChatMuteView : MonoBehaviourWithAnimator, IEventSystemHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
        private CannedChatMessageView _cannedChatMessageView;

		private void Start()
		{
			_cannedChatMessageView = GetComponentInParent<CannedChatMessageView>();
			
			Signals.Match.OnMatchStart.AddListener(OnMatchStart);
			
			// Hidden until the match starts; the listener still gets the event because it was
			// added before deactivation and is removed only on destroy.
			gameObject.SetActive(false);
		}
		
		void OnDestroy()
		{
			Signals.Match.OnMatchStart.RemoveListener(OnMatchStart);
		}

		private void OnMatchStart()
		{
			// Shown only for the opponent side's view, online or in the editor.
			if(NetworkManager.IsInGame || Application.isEditor)
				if (_cannedChatMessageView.Team != NetworkManager.LocalTeam)
					gameObject.SetActive(true);
		}

		private void OpenOptions()
		{
			_animator.SetTrigger("OpenMute");
		}

		public void CloseOptions()
		{
			_animator.SetTrigger("CloseMute");
		}

		//Begins to show mute options
		public void OnBeginDrag(PointerEventData eventData)
		{
			OpenOptions();
		}

		/// <summary>
		/// Empty, but needed for the begin and end drag events to arrive.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{

		}

		//Hide mute option
		public void OnEndDrag(PointerEventData eventData)
		{
			CloseOptions();
		}
	}
}
