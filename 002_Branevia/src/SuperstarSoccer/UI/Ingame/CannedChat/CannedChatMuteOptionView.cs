/*
 * Mutes the enclosing CannedChatMessageView while the pointer is over this object and unmutes it
 * when the pointer leaves. The view is looked up once in Start.
 */
using Branevia.SuperstarSoccer;
using Branevia.SuperstarSoccer.Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	public class CannedChatMuteOptionView : MonoBehaviour, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
	{
		private CannedChatMessageView _cannedChatMessageView;

		private void Start()
		{
			_cannedChatMessageView = GetComponentInParent<CannedChatMessageView>();
		}

		public void OnPointerEnter(PointerEventData eventData)
		{
			_cannedChatMessageView.SetMute(true);
		}

		public void OnPointerExit(PointerEventData eventData)
		{
			_cannedChatMessageView.SetMute(false);
		}
	}
}
