/*
 * Watches room membership and connection state for an online match and reacts when either player
 * drops out. Before the match starts loading, a failed join or a departing second player sends the
 * local player back to matchmaking or the menu. Once loading has started, a small state machine
 * pauses play with a popup while the local client reconnects or the opponent is missing. It
 * resumes when things recover and ends the match after a timeout. Its Pause and Unpause write
 * Time.timeScale and AudioListener.pause directly rather than going through TimescaleManager.
 */
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network
{
    public class DisconnectHandler : MonoBehaviour
    {
        public float ReconnectTimeout = 5.0f;
        public float WaitForOpponentTimeout = 5.0f;

        /// <summary>
        /// Disconnected means not monitoring, and InGame means monitoring a running match. The
        /// other two are the paused waiting states, each with its own timer.
        /// </summary>
        private enum States
        {
            Disconnected,
            InGame,
            Reconnecting,
            WaitingForOpponentReconnect
        }

        private States m_currentState = States.Disconnected;
        private float m_timeReconnecting = 0;
        private float m_timeWaiting = 0;
        private bool m_gameStartedLoading = false;
        private bool m_gameHasTwoPlayers = false;
        private bool m_joinRoomFailed = false;

        private void OnEnable()
        {
            GameFlowFacade.OnGameStartLoading.AddListener(HandleGameStartLoading);
            NetworkManager.OnJoinRoomFail.AddListener(HandleJoinRoomFail);

            if (!GameFlowFacade.IsNormalFlow) // no gameflow, we are in the match already
            {
                m_gameStartedLoading = true;
            }
        }

        private void OnDisable()
        {
            GameFlowFacade.OnGameStartLoading.RemoveListener(HandleGameStartLoading);
            NetworkManager.OnJoinRoomFail.RemoveListener(HandleJoinRoomFail);
        }

        private void HandleGameStartLoading()
        {
            m_gameStartedLoading = true;
        }

        private void HandleJoinRoomFail()
        {
            m_joinRoomFailed = true;
        }

        private void Update()
        {
            // Forced every frame while the match timer is stopped or loading has not begun, which
            // drops any waiting state and its timer. Only a running timer moves it back to InGame.
            if (!MatchController.MatchTimerRunning || !m_gameStartedLoading)
            {
                m_currentState = States.Disconnected;
            }

            if (!m_gameStartedLoading)
            {
                PreGameUpdate();
            }
            else
            {
                GameplayUpdate();
            }
        }

        private void PreGameUpdate()
        {
            // Latches once the room has held two clients, so a room that never filled does not
            // count as a departure.
            if (!m_gameHasTwoPlayers && NetworkManager.ClientsInRoom >= 2)
            {
                m_gameHasTwoPlayers = true;
            }

            bool leave = false;

            if (m_gameHasTwoPlayers && NetworkManager.ClientsInRoom < 2)
            {
                leave = true;
                m_gameHasTwoPlayers = false;
            }

            if (m_joinRoomFailed)
            {
                m_joinRoomFailed = false;
                leave = true;
            }

            // Matchmaking types not listed here take no action.
            if (leave)
            {
                switch (Matchmaker.LastMatchmakingType)
                {
                    case Matchmaker.MatchmakingType.OnlineFriend:
                    case Matchmaker.MatchmakingType.LANFriend:
                        MainMenuFlowManager.CancelFlow(true);
                        GenericPopupController.CallDialog(GenericPopupController.DialogTypes.FriendLeft);
                        break;
                    case Matchmaker.MatchmakingType.OnlineCasual:
                    case Matchmaker.MatchmakingType.OnlineRanked:
                    case Matchmaker.MatchmakingType.LANCasual:
                        Matchmaker.RepeatLastMatchmaking();
                        break;
                }
            }
        }

        private void GameplayUpdate()
        {
            switch (m_currentState)
            {
                case States.Disconnected:
                    if (MatchController.MatchTimerRunning)
                    {
                        m_currentState = States.InGame;
                    }
                    break;
                case States.InGame:
                    // Called every frame in this state, but it only writes when the time scale is
                    // not already 1.
                    Unpause();
                    if (MatchController.MatchTimerRunning)
                    {
                        // Connection loss is checked before the client count, so when both happen
                        // in the same frame, the local client is treated as the one reconnecting.
                        if (NetworkManager.ConnectionState == global::Branevia.SuperstarSoccer.Network.NetworkManager.ConnectionStates.Reconnecting ||
                            NetworkManager.ConnectionState == global::Branevia.SuperstarSoccer.Network.NetworkManager.ConnectionStates.Disconnected)
                        {
                            Debug.Log("set state to Reconnecting");
                            m_currentState = States.Reconnecting;
                            m_timeReconnecting = 0;
                            GenericPopupController.CallDialog(GenericPopupController.DialogTypes.ConnectionLost, null, true);
                        }
                        else if (NetworkManager.ClientsInRoom < 2)
                        {
                            Debug.Log("set state to WaitingForOpponentReconnect");
                            m_currentState = States.WaitingForOpponentReconnect;
                            m_timeWaiting = 0;
                            GenericPopupController.CallDialog(GenericPopupController.DialogTypes.WaitingForOtherPlayer, null, true);
                        }
                    }
                    break;
                case States.Reconnecting:
                    Pause();
                    if (NetworkManager.ConnectionState == global::Branevia.SuperstarSoccer.Network.NetworkManager.ConnectionStates.InGame)
                    {
                        m_currentState = States.InGame;
                        GenericPopupController.Hide();
                    }
                    else
                    {
                        // Time is frozen here, so the timeout is counted with unscaledDeltaTime,
                        // because the scaled delta would stay 0. With the default 5 second
                        // timeout, just over 5 seconds of real time without reaching InGame ends
                        // the match.
                        m_timeReconnecting += Time.unscaledDeltaTime;
                        if (m_timeReconnecting > ReconnectTimeout)
                        {
                            EndMatch();
                        }
                    }
                    break;
                case States.WaitingForOpponentReconnect:
                    Pause();
                    // Requires exactly two clients to resume; otherwise the timeout works as it
                    // does for reconnecting.
                    if (NetworkManager.ClientsInRoom == 2)
                    {
                        m_currentState = States.InGame;
                        GenericPopupController.Hide();
                    }
                    else
                    {
                        m_timeWaiting += Time.unscaledDeltaTime;
                        if (m_timeWaiting > WaitForOpponentTimeout)
                        {
                            EndMatch();
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Reads m_currentState to choose the side passed to TriggerMatchEnd, so the reset to
        /// Disconnected has to stay last. Over the internet, a local client that timed out
        /// reconnecting passes the opposite team, and an opponent that never returned passes the
        /// local team. A local-network match passes Undefined, and any other connection mode passes
        /// nothing but still disconnects.
        /// </summary>
        private void EndMatch()
        {
            Unpause();
            GenericPopupController.Hide();
            if (NetworkManager.ConnectionMode == NetworkManager.ConnectionModes.LocalNetwork)
            {
                MatchController.TriggerMatchEnd(FieldSide.Undefined);
            }
            else if (NetworkManager.ConnectionMode == NetworkManager.ConnectionModes.Internet)
            {
                if (m_currentState == States.Reconnecting)
                {
                    MatchController.TriggerMatchEnd(NetworkManager.LocalTeam.GetOppositeTeam());
                }
                else if (m_currentState == States.WaitingForOpponentReconnect)
                {
                    MatchController.TriggerMatchEnd(NetworkManager.LocalTeam);
                }
            }
            NetworkManager.Disconnect();
            m_currentState = States.Disconnected;
        }

        private void Pause()
        {
            // The guard means audio is toggled only on an actual change, not on every frame the
            // waiting states call this.
            if (Time.timeScale != 0)
            {
                Time.timeScale = 0;
                AudioListener.pause = true;
            }
        }
        private void Unpause()
        {
            if (Time.timeScale != 1)
            {
                Time.timeScale = 1;
                AudioListener.pause = false;
            }
        }
    }
}
