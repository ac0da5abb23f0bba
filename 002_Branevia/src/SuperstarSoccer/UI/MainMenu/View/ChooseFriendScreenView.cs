/*
 * Lobby view for choosing a friend's multiplayer match. SetupButtonList mirrors the open room list
 * into pooled buttons and switches between the matches-available and looking-for-matches states.
 * SetSelectedMatch marks each button as selected or owned by comparing room keys. Clicks arrive
 * through static signals on the button class and through the view's own buttons, and are forwarded
 * as this view's signals while it is enabled. InitializeView must run before any list setup so the
 * button pool exists.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using strange.extensions.signal.impl;
using UnityEngine;
using ObjectPool = Branevia.SuperstarSoccer.Utilities.ObjectPool;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class ChooseFriendScreenView : MonoBehaviour
	{
		#region Fields
		public GameObject MatchesAvailableGO;
		public GameObject LookingForMatchesGO;
		public GameObject WaitingForFriendGO;
		public GameObject CreatingMatchGO;

		public SignalButtonComponent CreateMatchButton;
		public SignalButtonComponent ViewInvitesButton;

		public PickMultiplayerGameButtonComponent ButtonTemplate;
		public Transform ButtonListParent;

		public Signal<string> OnGameClicked = new Signal<string>();
		public Signal OnCreateMatchClicked = new Signal();
		public Signal OnCancelMatchClicked = new Signal();
		public Signal OnViewInvitesClicked = new Signal();

		private List<PickMultiplayerGameButtonComponent> m_buttonList = new List<PickMultiplayerGameButtonComponent>();
		#endregion

		#region Public Methods

		public void InitializeView()
		{
			// The pool starts with two buttons; ResizeRoomList spawns as many as the room list
			// needs.
			const int initialRoomListSize = 2;
			ObjectPool.CreatePool<PickMultiplayerGameButtonComponent>(ButtonTemplate, initialRoomListSize);
		}

		public void ShowWaitingForFriendWarning(bool p_waiting)
		{
			WaitingForFriendGO.SetActive(p_waiting);
		}

		public void ShowCreatingMatchWarning(bool p_creating)
		{
			CreatingMatchGO.SetActive(p_creating);
		}

		public void ShowCreateMatchButton(bool p_isOn)
		{
			CreateMatchButton.gameObject.SetActive(p_isOn);
		}

		public void SetupButtonList(List<Network.RoomInfo> p_openRooms)
		{
			int count = p_openRooms.Count;
			MatchesAvailableGO.SetActive(count != 0);
			LookingForMatchesGO.SetActive(count == 0);

			// With no rooms every button goes back to the pool and the list is emptied; otherwise
			// the list is resized to the room count.
			if (count == 0)
			{
				for (int i = 0; i < m_buttonList.Count; ++i)
				{
					ObjectPool.Recycle<PickMultiplayerGameButtonComponent>(m_buttonList[i]);
				}
				m_buttonList.Clear();
			}
			else
			{
				// After resizing, button i shows room i: for example, 3 rooms with 5 existing
				// buttons recycles the last 2 and rebinds the first 3.
				ResizeRoomList(count);

				for (int i = 0; i < count; ++i)
				{
					// Every kept button is activated and rebound on each call, so buttons that
					// already existed pick up updated room data.
					m_buttonList[i].gameObject.SetActive(true);
					m_buttonList[i].SetupButton(p_openRooms[i]);
				}
			}
		}

		public void SetSelectedMatch(string p_selectedRoomKey, string p_ownedRoomKey)
		{
			for (int i = 0; i < m_buttonList.Count; ++i)
			{
				// Keys are compared ignoring case; a null key matches only a button whose RoomKey
				// is also null.
				bool selected = string.Equals(m_buttonList[i].RoomKey, p_selectedRoomKey, StringComparison.InvariantCultureIgnoreCase);
				bool owned = string.Equals(m_buttonList[i].RoomKey, p_ownedRoomKey, StringComparison.InvariantCultureIgnoreCase);
				m_buttonList[i].SelectRoom(selected, owned);
			}
		}
		#endregion

		#region Unity Methods
		private void OnEnable()
		{
			// These are static signals shared by every button instance, so one subscription covers
			// the whole list; they are removed in OnDisable so a disabled view stops reacting.
			PickMultiplayerGameButtonComponent.OnMultiplayerGameClicked.AddListener(HandleGameClicked);
			PickMultiplayerGameButtonComponent.OnCancelButtonClicked.AddListener(HandleCancelMatchClicked);
			CreateMatchButton.OnButtonPress.AddListener(HandleCreateMatchClicked);
			// ViewInvitesButton is optional; both subscribing and unsubscribing check it for null.
			if(ViewInvitesButton != null)
			{
				ViewInvitesButton.OnButtonPress.AddListener(HandleViewInvitesClicked);
			}
		}

		private void OnDisable()
		{
			PickMultiplayerGameButtonComponent.OnMultiplayerGameClicked.RemoveListener(HandleGameClicked);
			PickMultiplayerGameButtonComponent.OnCancelButtonClicked.RemoveListener(HandleCancelMatchClicked);
			CreateMatchButton.OnButtonPress.RemoveListener(HandleCreateMatchClicked);
			if(ViewInvitesButton != null)
			{
				ViewInvitesButton.OnButtonPress.RemoveListener(HandleViewInvitesClicked);
			}
		}
		#endregion

		#region Private Methods

		private void ResizeRoomList(int p_listSize)
		{
			// Trims from the end first, recycling the removed buttons, then spawns new ones
			// parented to ButtonListParent without keeping their world position.
			while (m_buttonList.Count > p_listSize)
			{
				ObjectPool.Recycle<PickMultiplayerGameButtonComponent>(m_buttonList[m_buttonList.Count - 1]);
				m_buttonList.RemoveAt(m_buttonList.Count - 1);
			}

			while (m_buttonList.Count < p_listSize)
			{
				PickMultiplayerGameButtonComponent newGameButton = ObjectPool.Spawn<PickMultiplayerGameButtonComponent>(ButtonTemplate);
				newGameButton.transform.SetParent(ButtonListParent, false);
				m_buttonList.Add(newGameButton);
			}
		}

		private void HandleGameClicked(string p_gameKey)
		{
			OnGameClicked.Dispatch(p_gameKey);
		}

		private void HandleCreateMatchClicked()
		{
			OnCreateMatchClicked.Dispatch();
		}

		private void HandleCancelMatchClicked()
		{
			OnCancelMatchClicked.Dispatch();
		}

		private void HandleViewInvitesClicked()
		{
			OnViewInvitesClicked.Dispatch();
		}
		#endregion
	}
}
