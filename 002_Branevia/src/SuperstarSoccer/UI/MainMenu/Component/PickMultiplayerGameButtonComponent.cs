/*
 * Fills and drives one multiplayer room entry in a list of games. SetupButton stores the room's
 * Name as RoomKey and writes the friend's name and social info into the labels. A pointer click
 * sends RoomKey through a static signal shared by all entries. The cancel button's presses are
 * forwarded through a second static signal, which carries no key, so listeners cannot tell which
 * entry it came from. SelectRoom sets the Selected and Owned animator flags.
 */
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Network;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class PickMultiplayerGameButtonComponent : MonoBehaviour, IPointerClickHandler
	{

		#region Static Signals

		/// <summary>
		/// Static, so one listener receives clicks from every room entry. The payload is the
		/// clicked entry's RoomKey.
		/// </summary>
		public static Signal<string> OnMultiplayerGameClicked = new Signal<string>();
        public static Signal OnCancelButtonClicked = new Signal();

		#endregion

		#region Inspector

        public SignalButtonComponent CancelButton;
		public Text FriendNameLabel;
		public Text FriendInfoLabel;
		/// <summary>
		/// Extra copies of the name and info labels. Each one gets the same text and visibility as
		/// FriendNameLabel and FriendInfoLabel.
		/// </summary>
		public List<Text> FriendNameLabels = new List<Text>();
		public List<Text> FriendInfoLabels = new List<Text>();

		#endregion

		#region Properties
		public string RoomKey { get; private set; }
		#endregion

		#region Variables
		private Animator m_animatorCache;
		private Animator m_animator
		{
			get
			{
				return this.m_animatorCache ?? (this.m_animatorCache = GetComponent<Animator>());
			}
		}
		#endregion

		#region Monobehaviour
        private void OnEnable()
        {
            // Added in OnEnable and removed in OnDisable, so only active entries forward cancel
            // presses.
            CancelButton.OnButtonPress.AddListener(HandleCancelClick);
        }

        private void OnDisable()
        {
            CancelButton.OnButtonPress.RemoveListener(HandleCancelClick);
        }
		#endregion

		#region PickMultiplayerGameButtonComponent
		public void SetupButton(Network.RoomInfo p_data)
		{
			// RoomKey is what the click signal sends, so a click before SetupButton sends null.
			RoomKey = p_data.Name;

			for (int i = 0; i < FriendNameLabels.Count; i++)
	            FriendNameLabels[i].text = p_data.FriendName;
            FriendNameLabel.text = p_data.FriendName;

			// The two social room types show the friend's social name, formatted with a localized
			// string (the keys differ only in their platform suffix). LocalWifi and any other type
			// hide every info label.
			switch (p_data.RoomType)
		    {
                case Network.RoomInfo.FriendRoomType.GameCenter:
                    for (int i = 0; i < FriendInfoLabels.Count; i++)
                    {
                        FriendInfoLabels[i].gameObject.SetActive(true);
                        FriendInfoLabels[i].text = string.Format(TextLocalization.Get("pick_friend_gamecenterid"), p_data.FriendSocialName);
                    }

                    FriendInfoLabel.gameObject.SetActive(true);
                    FriendInfoLabel.text = string.Format(TextLocalization.Get("pick_friend_gamecenterid"), p_data.FriendSocialName);
                    break;
                case Network.RoomInfo.FriendRoomType.GooglePlayGames:
                    for (int i = 0; i < FriendInfoLabels.Count; i++)
                    {
                        FriendInfoLabels[i].gameObject.SetActive(true);
                        FriendInfoLabels[i].text = string.Format(TextLocalization.Get("pick_friend_googleid"), p_data.FriendSocialName);
                    }

                    FriendInfoLabel.gameObject.SetActive(true);
                    FriendInfoLabel.text = string.Format(TextLocalization.Get("pick_friend_googleid"), p_data.FriendSocialName);
                    break;
                // LocalWifi shares the default branch, so any new room type also hides the info
                // labels unless it gets its own case.
                case Network.RoomInfo.FriendRoomType.LocalWifi:
                default:
                    for (int i = 0; i < FriendInfoLabels.Count; i++)
	                    FriendInfoLabels[i].gameObject.SetActive(false);
	            
                    FriendInfoLabel.gameObject.SetActive(false);
	                break;
		    }
		}

        public void SelectRoom(bool p_selected, bool p_owned)
        {
            m_animator.SetBool("Selected", p_selected);
            m_animator.SetBool("Owned", p_owned);
        }

        private void HandleCancelClick()
        {
            OnCancelButtonClicked.Dispatch();
        }

		#endregion

		#region IPointerClickHandler
		public void OnPointerClick(PointerEventData eventData)
		{
			PickMultiplayerGameButtonComponent.OnMultiplayerGameClicked.Dispatch(this.RoomKey);
		}
		#endregion
	}
}
