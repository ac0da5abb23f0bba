using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI
{
	/// <summary>
	/// One notification slot. NotificationView shows the first child whose NotificationType matches
	/// the queued item.
	/// </summary>
	public class NotificationItemView : MonoBehaviour
	{
		public NotificationView.NotificationType NotificationType;
		public Text ContentText;

		public virtual void Show(NotificationView.NotificationItem item)
		{
			ContentText.text = item.Content;
			gameObject.SetActive(true);
		}

		public void Hide()
		{
			gameObject.SetActive(false);
		}
    }
}
