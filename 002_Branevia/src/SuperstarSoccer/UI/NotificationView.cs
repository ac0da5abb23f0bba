/*
 * Shows queued notifications one at a time. Notify adds items to a queue on the most recently
 * awakened instance. Update starts the next item whenever nothing is showing. WaitCR keeps
 * _isShowing set for NotificationDuration plus NotificationInterval in real time, closing the item
 * between the two waits. The skip button calls CloseNotification early, but the coroutine still
 * runs its full timing before the next item can start.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI
{
	public class NotificationView : MonoBehaviourWithAnimator
	{
		public class NotificationItem
		{
			public NotificationType NotificationType;
			public string Content;

			public NotificationItem(NotificationType pNotificationType, string pContent)
			{
				NotificationType = pNotificationType;
				Content = pContent;
			}
		}

		public enum NotificationType
		{
			PlayerLevelUp,
			CaptainLevelUp,
			SmallGoldReward,
			MediumGoldReward,
			BigGoldReward,
			OpponentJoined,
			ClubVictory
		}

		/// <summary>
		/// Set in Awake, so Notify reaches the last instance to awaken. Before any instance has
		/// awakened, Notify drops its messages.
		/// </summary>
		private static NotificationView _instance;

		public float NotificationDuration = 2.0f;
		public float NotificationInterval = 1.0f;
		public SignalButtonComponent SkipButton;

		private Queue<NotificationItem> _notificationQueue = new Queue<NotificationItem>();

		private List<NotificationItemView> _notificationItems;
		private NotificationItemView _currentShowingNotificationItemView;
		private bool _isShowing;

		protected override void Awake()
		{
			base.Awake();

			_instance = this;
		}

		private void OnEnable()
		{
			// Includes inactive children, because item views are hidden while not shown.
			_notificationItems = new List<NotificationItemView>(GetComponentsInChildren<NotificationItemView>(true));

			SkipButton.OnButtonPress.AddListener(CloseNotification);
		}

		private void OnDisable()
		{
			SkipButton.OnButtonPress.RemoveListener(CloseNotification);

			// Disabling stops WaitCR, so clear the flag it would have cleared.
			_isShowing = false;
		}

		public static void Notify(NotificationType pNotificationType, string pContent)
		{
			if (_instance != null)
			{
				_instance._notificationQueue.Enqueue(new NotificationItem(pNotificationType, pContent));
			}
		}

		private void Update()
		{
			if (_notificationQueue.Count > 0 && !_isShowing)
			{
				ShowNextNotification();
			}
		}

		/// <summary>
		/// Needs a child NotificationItemView whose type matches the item; Find returns the first
		/// match.
		/// </summary>
		private void ShowNextNotification()
		{
			NotificationItem item = _notificationQueue.Dequeue();

			_currentShowingNotificationItemView = _notificationItems.Find(i => i.NotificationType == item.NotificationType);
			_currentShowingNotificationItemView.Show(item);
			_animator.SetTrigger("show");

			StartCoroutine(WaitCR());
		}

		/// <summary>
		/// StartCoroutine runs this up to the first yield at once, so _isShowing is already true
		/// when ShowNextNotification returns. This stops Update from starting a second item in the
		/// same frame.
		/// </summary>
		private IEnumerator WaitCR()
		{
			_isShowing = true;
			yield return CoroutineTools.WaitForRealSeconds(NotificationDuration);

			CloseNotification();

			yield return CoroutineTools.WaitForRealSeconds(NotificationInterval);

			_isShowing = false;
		}

		/// <summary>
		/// Plays the "out" trigger and hides the item now showing. It relies on
		/// ShowNextNotification having set the current item view first.
		/// </summary>
		private void CloseNotification()
		{
			_animator.SetTrigger("out");
			_currentShowingNotificationItemView.Hide();
		}
	}
}
