/*
 * Drives a prototype menu for starting matches: buttons call the public methods to start a local
 * game against AI or against another local player, or to begin an internet or local-network
 * session. Once a network flow starts, connection-state signals choose which panel is visible, and
 * every handled state sets all five roots so the result does not depend on what was shown before.
 * While in the lobby, Update polls the open rooms once per second and rebuilds one entry per room
 * from a template. An entry's label text is what JoinRoom later sends as the room name.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame {
    public class MatchFlowPrototypeView : MonoBehaviour {

        /// <summary>
        /// Main menu panel. It is hidden when any game or network flow starts, and shown again on
        /// match reset or on disconnect.
        /// </summary>
        public GameObject GraphicsRoot;
        public GameObject ConnectingRoot;
        public GameObject LobbyRoot;
        public GameObject WaitingRoot;
        public GameObject ReconnectingRoot;

        /// <summary>
        /// Container for room entries. Every child except RoomToJoinTemplate is destroyed whenever
        /// the room list changes.
        /// </summary>
        public Transform RoomsToJoinParent;              
        /// <summary>
        /// Copied once per open room. It may sit under RoomsToJoinParent, because the cleanup skips
        /// it. Its first child must carry a Text, which receives the room name.
        /// </summary>
        public Transform RoomToJoinTemplate;            
        public Text LobbyClientNameLabel;               
        public Text WaitingPlayerCountLabel;            
        
        public bool IsTrainingMatch;
        public bool IsOnboardingMatch;


        private const float RoomRefreshPeriod = 1f;      //interval between room refresh
        /// <summary>
        /// Counts down in unscaled seconds. Starting at 0 makes the first lobby frame refresh at
        /// once, since 0 minus the frame time is below 0.
        /// </summary>
        private float m_timeToRefreshRooms      = 0f;   
        /// <summary>
        /// Reused buffer that NetworkManager.GetOpenRooms fills. It is cleared before every fill,
        /// so rooms from an earlier poll never linger.
        /// </summary>
        private List<Network.RoomInfo> m_currentRooms   = new List<Network.RoomInfo>();


        // TRAINING
        public void StartSinglePlayerGame()
        {
            // The facade flags are set first so they are already in place when StartLocalGame
            // runs.
            GameFlowFacade.IsTrainingMode = IsTrainingMatch;
            GameFlowFacade.IsOnboardingMode = IsOnboardingMatch;

            GraphicsRoot.SetActive(false);
            // The first team is controlled by the local player and the second by AI. The callback
            // sets up inputs when StartLocalGame invokes it.
            MatchController.StartLocalGame(TeamControl.LocalPlayer, TeamControl.AI, () =>
            {
                MatchController.SetupInputs();
                GraphicsRoot.SetActive(false);
            });
        }


        // UI HOOKUP METHODS
        public void StartMultiplayerLocalGame()
        {
            GraphicsRoot.SetActive(false);
            // Both teams are driven by local players on this device.
            MatchController.StartLocalGame( TeamControl.LocalPlayer,TeamControl.LocalPlayer, () =>
            {
                MatchController.SetupInputs();
                GraphicsRoot.SetActive(false);
            });
        }

        public void StartMultiplayerInternetFlow()
        {
            GraphicsRoot.SetActive(false);
            // This only hides the menu. HandleConnectionStateChanged picks the panels that follow
            // as the connection progresses.
            NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet, "sa", 0);
        }

        public void StartMultiplayerLocalNetworkFlow()
        {
            GraphicsRoot.SetActive(false);
            NetworkManager.Initialize(NetworkManager.ConnectionModes.LocalNetwork);
        }

        public void CreateRoom()
        {
            // The room name is the client name plus a number from 100 to 999, because the int
            // Random.Range excludes the upper bound; for example "Player's game 437". The 2 caps
            // the room at two players.
            NetworkManager.CreateRoom(NetworkManager.ClientName + "'s game " + Random.Range(100, 1000), 2);

            // The creator and the joiner run the same steps: start the networked game in testing
            // mode, then mark both teams as selected right away.
            MatchController.StartNetworkedGameInTestingMode();
            NetworkManager.LocalTeamWasSelected = true;
            NetworkManager.RemoteTeamWasSelected = true;
        }

        /// <summary>
        /// p_roomNameLabel is a room entry's label, whose text RefreshRooms set to the room's exact
        /// name. Changing that text changes which room is joined.
        /// </summary>
        public void JoinRoom(Text p_roomNameLabel)
        {
            NetworkManager.JoinRoom(p_roomNameLabel.text);
            MatchController.StartNetworkedGameInTestingMode();
            NetworkManager.LocalTeamWasSelected = true;
            NetworkManager.RemoteTeamWasSelected = true;
        }

        // MONO
        private void OnEnable()
        {
            // Listeners are added on enable and removed on disable. A disabled view therefore
            // ignores match and connection signals and is never subscribed twice.
            Signals.Match.OnMatchReset.AddListener(HandleMatchReset);
            Signals.Match.OnMatchStart.AddListener(HandleMatchStart);
            Signals.Network.OnConnectionStateChanged.AddListener(HandleConnectionStateChanged);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchReset.RemoveListener(HandleMatchReset);
            Signals.Match.OnMatchStart.RemoveListener(HandleMatchStart);
            Signals.Network.OnConnectionStateChanged.RemoveListener(HandleConnectionStateChanged);
        }

        private void HandleMatchReset()
        {
            // Only the main menu comes back; the other roots keep their current state.
            GraphicsRoot.SetActive(true);
        }

        private void HandleMatchStart()
        {
            // ReconnectingRoot is left as it is.
            GraphicsRoot.SetActive(false);
            ConnectingRoot.SetActive(false);
            LobbyRoot.SetActive(false);
            WaitingRoot.SetActive(false);
        }

        private void HandleConnectionStateChanged(NetworkManager.ConnectionStates p_state)
        {
            UnityEngine.Debug.Log("HandleConnectionStateChanged " + p_state);
            // States not listed here leave all roots unchanged.
            switch (p_state)
            {
                case NetworkManager.ConnectionStates.Disconnected:
                    GraphicsRoot.SetActive(true);
                    ConnectingRoot.SetActive(false);
                    LobbyRoot.SetActive(false);
                    WaitingRoot.SetActive(false);
                    ReconnectingRoot.SetActive(false);
                    break;
                case NetworkManager.ConnectionStates.Connecting:
                    GraphicsRoot.SetActive(false);
                    ConnectingRoot.SetActive(true);
                    LobbyRoot.SetActive(false);
                    WaitingRoot.SetActive(false);
                    ReconnectingRoot.SetActive(false);
                    break;
                case NetworkManager.ConnectionStates.InLobby:
                    // The name label is filled before the lobby is shown.
                    LobbyClientNameLabel.text = "You are: " + NetworkManager.ClientName;
                    GraphicsRoot.SetActive(false);
                    ConnectingRoot.SetActive(false);
                    LobbyRoot.SetActive(true);
                    WaitingRoot.SetActive(false);
                    ReconnectingRoot.SetActive(false);
                    break;
                // Joining and playing both show none of the five roots.
                case NetworkManager.ConnectionStates.JoiningGame:
                case NetworkManager.ConnectionStates.InGame:
                    GraphicsRoot.SetActive(false);
                    ConnectingRoot.SetActive(false);
                    LobbyRoot.SetActive(false);
                    WaitingRoot.SetActive(false);
                    ReconnectingRoot.SetActive(false);
                    break;
                // Reconnecting shows ReconnectingRoot and hides the other four roots.
                case NetworkManager.ConnectionStates.Reconnecting:
                    GraphicsRoot.SetActive(false);
                    ConnectingRoot.SetActive(false);
                    LobbyRoot.SetActive(false);
                    WaitingRoot.SetActive(false);
                    ReconnectingRoot.SetActive(true);
                    break;
            }
        }

        private void Update()
        {
            // REFRESHES ROOMS WHILE IN LOBBY
            if (NetworkManager.ConnectionState == NetworkManager.ConnectionStates.InLobby)
            {
                // Unscaled time keeps the refresh running even when Time.timeScale is 0. At 60 fps
                // the counter drops about 0.0167 per frame, so a refresh happens roughly every 60
                // frames and the counter resets to 1.
                m_timeToRefreshRooms -= Time.unscaledDeltaTime;
                if (m_timeToRefreshRooms < 0f)
                {
                    RefreshRooms();
                    m_timeToRefreshRooms = RoomRefreshPeriod;
                }
            }
            else if(NetworkManager.ConnectionState == NetworkManager.ConnectionStates.InGame 
            && NetworkManager.ClientsReady == 2)
            {
                // This runs on every frame while both clients are ready in game, hiding the four
                // menu roots each time.
                HandleMatchStart();
            }
        }

        private void RefreshRooms()
        {
            m_currentRooms.Clear();
            if (NetworkManager.GetOpenRooms(m_currentRooms))    //if currentRooms has changed
            {
                //clean up list
                for (int i = 0; i < RoomsToJoinParent.childCount; i++)
                {
                    // Destroy takes effect at the end of the frame, so childCount and the indices
                    // stay stable through this loop and every old entry is visited.
                    Transform child = RoomsToJoinParent.GetChild(i);
                    if(child != RoomToJoinTemplate)
                        Destroy(child.gameObject);
                }
                                
                //create room buttons
                for (int i = 0; i < m_currentRooms.Count; i++)
                {
                    Transform newRoomEntry = Instantiate(RoomToJoinTemplate);
                    // SetParent keeps the world transform, which can alter the local scale under
                    // the new parent. Resetting the scale to one keeps entries at unit scale.
                    newRoomEntry.transform.SetParent(RoomsToJoinParent);
                    newRoomEntry.transform.localScale = Vector3.one;
                    // The copy takes the template's active state, so it is activated explicitly.
                    newRoomEntry.gameObject.SetActive(true);
                    newRoomEntry.GetChild(0).GetComponent<Text>().text = m_currentRooms[i].Name;
                }
            }
        }
    }
}
