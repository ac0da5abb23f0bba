using System.Collections;
using System.Collections.Generic;
using System;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.View;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.SocialFeatures;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    /// <summary>
    /// The controller for the Choose Friend screen, reponsible for synchronizing the 
    /// visuals and the required operations.
    /// </summary>
    public class ChooseFriendScreenController : BaseScreenController
    {
        public ChooseFriendScreenView ChooseFriendView;

        public float RoomListRefreshInterval = 0.1f;

        private bool IsHostingGame
        {
            get
            {
                // Hosting counts only while connected, acting as host and holding a room name; the
                // own-room entry takes that name as its key.
                return NetworkManager.IsConnected && NetworkManager.IsHost && !String.IsNullOrEmpty(NetworkManager.CurrentRoomName);
            }
        }

        private Coroutine m_responseCR = null;
        private float m_timeToRefresh;

        private List<RoomInfo> m_availableRoomsCache = new List<RoomInfo>();
        private string m_selectedRoomKey;


        // special room just for the local player
        private static RoomInfo m_ownRoom = new RoomInfo();

        /// <summary>
        /// Perform first-time initialization tasks
        /// </summary>
        private void Start()
        {
            ChooseFriendView.InitializeView();
        }

        /// <summary>
        /// Update the current routine
        /// </summary>
        void Update()
        {
            if (m_isViewSpawned)
            {
                // Unscaled time keeps the room list refreshing while the time scale is zero.
                m_timeToRefresh -= Time.unscaledDeltaTime;
                if (m_timeToRefresh < 0)
                {
                    // Nothing here raises the timer again, so once it reaches zero the list is
                    // rebuilt on each frame while the screen is shown.
                    m_timeToRefresh = 0;
                    UpdateRoomList();
                }

                // enable the next button if there is an available selected game
                ScreensManager.EnableFlowButtons(true, true, !IsHostingGame && IsGameAvailable(m_selectedRoomKey) && m_responseCR == null);
            }
        }

        /// <summary>
        /// Synchronizes the view ot the current data.
        /// </summary>
        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            // disable back/next buttons until a match status is set
            ScreensManager.EnableFlowButtons(true, true, false);

            // Refreshed on each spawn so the own-room entry shows the current player name.
            m_ownRoom.FriendName = ProfileFacade.GetPlayerName(true);
            m_ownRoom.RoomType = RoomInfo.FriendRoomType.LocalWifi;

            ChooseFriendView.OnGameClicked.AddListener(HandleGameSelected);
            ChooseFriendView.OnCreateMatchClicked.AddListener(HandleMatchCreation);
            ChooseFriendView.OnCancelMatchClicked.AddListener(HandleMatchCanceled);
            ChooseFriendView.OnViewInvitesClicked.AddListener(HandleViewInvites);
            // Drops any wait left from a previous visit so it cannot advance the flow on this one.
            InterruptWaitCoroutine();

            UpdateRoomList();

            // hide state components
            UpdateComponents(true, false, false);
        }

        /// <summary>
        /// De-Synchronizes the view ot the current data.
        /// </summary>
        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();
            // This screen keeps Next disabled while shown, so all flow buttons are turned back on
            // when it closes.
            ScreensManager.EnableFlowButtons(true, true, true);

            ChooseFriendView.OnGameClicked.RemoveListener(HandleGameSelected);
            ChooseFriendView.OnCreateMatchClicked.RemoveListener(HandleMatchCreation);
            ChooseFriendView.OnCancelMatchClicked.RemoveListener(HandleMatchCanceled);
            ChooseFriendView.OnViewInvitesClicked.RemoveListener(HandleViewInvites);
            InterruptWaitCoroutine();
        }

        /// <summary>
        /// Handles a screen action sent by a like-named button.
        /// </summary>
        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            base.OnCustomAction(p_action, p_sender);

            switch (p_action)
            {
                case ECustomAction.SelectMultiplayerGame:

                    // cannot join more than one game at once
                    if (m_responseCR != null)
                        break;

                    // Exact, case-sensitive match on the room name.
                    RoomInfo roomToJoin = m_availableRoomsCache.Find(r => r.Name == m_selectedRoomKey);

                    if (roomToJoin != null)
                    {
                        Matchmaker.SetRoomToJoin(roomToJoin);
                        // Keeping the handle blocks a second join request and keeps Next disabled
                        // in Update until the wait is interrupted.
                        m_responseCR = StartCoroutine(WaitingForOtherPlayerCR(false));
                    }

                    break;
            }
        }

        /// <summary>
        /// Interrupts the current waiting routine.
        /// </summary>
        private void InterruptWaitCoroutine()
        {
            if (m_responseCR != null)
            {
                StopCoroutine(m_responseCR);
                m_responseCR = null;
            }
        }

        /// <summary>
        /// Waits for a matchmaking response.
        /// </summary>
        private IEnumerator WaitingForOtherPlayerCR(bool p_isHosting)
        {
            // wait until a room/game was set up by this host
            while (p_isHosting && !this.IsHostingGame)
                yield return null;

            // shows the "waiting" info
            UpdateComponents(false, false, true);

            // waits until the match manager has finished making the reservation
            while (!Matchmaker.MatchIsReady)
                yield return null;

            // hides the "waiting" info
            UpdateComponents(false, false, false);

            // The handle is not cleared here, so Next stays disabled until the screen despawns.
            MainMenuFlowManager.NextButtonClicked();
        }

        /// <summary>
        /// Fills the roomList with rooms available
        /// </summary>
        /// <param name="p_roomList">The list to be filled.</param>
        /// <returns></returns>
        private bool GetRoomsList(List<RoomInfo> p_roomList)
        {
            bool result = false;

            // The friend path always reports success; the other path passes on the network
            // manager's result.
            if (Matchmaker.LastMatchmakingType == Matchmaker.MatchmakingType.OnlineFriend)
            {
                Matchmaker.GetOpenFriendRooms(p_roomList);
                result = true;
            }
            else
            {
                result = NetworkManager.GetOpenRooms(p_roomList);
            }

            // Case-insensitive alphabetical order by room name, e.g. "alpha" before "Bravo".
            p_roomList.Sort(RoomSorter);

            // add the local option
            if (IsHostingGame)
            {
                // Inserted after sorting, so the player's own room stays at the top of the list.
                m_availableRoomsCache.Insert(0, m_ownRoom);
                m_ownRoom.Name = NetworkManager.CurrentRoomName;
            }

            return result;
        }


        private int RoomSorter(RoomInfo a, RoomInfo b)
        {
            return string.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Checks if the specified game key belongs to an active and free game
        /// </summary>
        private bool IsGameAvailable(string p_gameKey)
        {
            // Case-insensitive, so the key matches a room name that differs only in letter case.
            return m_availableRoomsCache.Find(r => string.Equals(r.Name, p_gameKey, StringComparison.InvariantCultureIgnoreCase)) != null;
        }

        /// <summary>
        /// Updates the state (waiting, creating) texts
        /// </summary>
        private void UpdateComponents(bool p_showButton, bool p_showCreateWarning, bool p_showWaitingWarning)
        {
            ChooseFriendView.ShowCreateMatchButton(p_showButton);
            ChooseFriendView.ShowCreatingMatchWarning(p_showCreateWarning);
            ChooseFriendView.ShowWaitingForFriendWarning(p_showWaitingWarning);
        }

        /// <summary>
        /// Updates the list of available rooms
        /// </summary>
        private void UpdateRoomList()
        {
            // Cleared first so repeated refreshes do not add the same rooms twice.
            m_availableRoomsCache.Clear();

            GetRoomsList(m_availableRoomsCache);

            ChooseFriendView.SetupButtonList(m_availableRoomsCache);
            // Both keys are passed so the view can mark the picked room and the room the player is
            // in.
            ChooseFriendView.SetSelectedMatch(m_selectedRoomKey, NetworkManager.CurrentRoomName);
        }

        /// <summary>
        /// Handles the event of changing the selected room
        /// </summary>
        private void HandleGameSelected(string p_gameKey)
        {
            m_selectedRoomKey = p_gameKey;

            // Rebuilt at once so the new selection shows on this frame.
            UpdateRoomList();
        }

        /// <summary>
        /// Handles the event of creating a match
        /// </summary>
        private void HandleMatchCreation()
        {
            // The room is requested first; the wait below holds until the host state reports the
            // room name.
            Matchmaker.CreateRoomForJoining();

            // hide the button, and shows the text
            UpdateComponents(false, true, false);

            // waits until other player joins the room
            m_responseCR = StartCoroutine(WaitingForOtherPlayerCR(true));
        }

        /// <summary>
        /// Handles the event of canceling a match
        /// </summary>
        private void HandleMatchCanceled()
        {
            // Read before the abort so the restart below uses the type that was in effect.
            Matchmaker.MatchmakingType currentMatchmakingType = Matchmaker.LastMatchmakingType;

            Matchmaker.AbortMatchmaking();

            // Shows the button, hides the texts
            UpdateComponents(true, false, false);
            // Stops the wait so the aborted match cannot advance the flow.
            InterruptWaitCoroutine();

            // wait until Matchmaker finishes cleaning up
            CoroutineTools.InvokeLater(null, () => 
            {
                // Restart the matchmaking
                Matchmaker.Matchmake(currentMatchmakingType);

                // refreshed the room list
                UpdateRoomList();
            });
        }

        /// <summary>
        /// Handles the viewing of pending invites
        /// </summary>
        private void HandleViewInvites()
        {
            SocialManager.Instance.JoinFriendsRoom();
        }
    }
}
