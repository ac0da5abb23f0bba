using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Handlers.Match;
using Branevia.SuperstarSoccer.Network.Peer;
using Branevia.SuperstarSoccer.Network.Peer.Photon;
using Branevia.SuperstarSoccer.Network.Peer.UNet;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.Utilities;

using strange.extensions.signal.impl;

using Thrift.Protocol;

using UnityEngine;

using Time = UnityEngine.Time;

/// <summary>
/// Main API to use when accessing the network in the game.
/// This layer abstracts the physical network, the actual
/// protocol used, and the logic of who is the master.
/// </summary>
namespace Branevia.SuperstarSoccer.Network
{
    public class NetworkManager : MonoBehaviour
    {
        private static NetworkManager _instance;

        /// <summary>
        /// Availables connection modes that can be chosen in the menu
        /// </summary>
        public enum ConnectionModes
        {
            Undefined,
            LocalNetwork,
            Internet
        }

        /// <summary>
        /// States for the local player in the matchmaking proccess.
        /// NOTE: remember to change NetworkManager.IsConnected if
        /// any new connection state is added.
        /// </summary>
        public enum ConnectionStates
        {
            Disconnected,
            Connecting,
            InLobby,
            JoiningGame,
            InGame,
            Reconnecting,
            Offline
        }

        /// <summary>
        /// Singleton instance of the class.
        /// Usage: NetworkManager.Instance.MethodName();
        /// </summary>
        public static NetworkManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    Debug.LogError("[NetworkManager] Was not initialized. Game will explode beautifully.");
                }

                return _instance;
            }
        }

        /// <summary>
        /// Replaces any previous manager object and adds the components that share its GameObject.
        /// It is kept across scene loads.
        /// </summary>
        private static void CreateInstance()
        {
            DestroyInstance(); // make sure an instance does not already exist

            _instance = new GameObject("_NetworkManager").AddComponent<NetworkManager>();
            _instance.gameObject.AddComponent<NetworkCharacterList>();
            _instance.gameObject.AddComponent<EventDispatcher>();
            _instance.gameObject.AddComponent<PlayerStateSync>();
            _instance.gameObject.AddComponent<DisconnectHandler>();

            DontDestroyOnLoad(_instance);
        }

        private static void DestroyInstance()
        {
            if (_instance != null)
            {
                _instance.enabled = false;
                Destroy(_instance.gameObject);
            }
        }

        public static ConnectionModes ConnectionMode { get; private set; }

        private static ConnectionStates m_connectionState = ConnectionStates.Disconnected;
        public static ConnectionStates ConnectionState
        {
            get
            {
                return m_connectionState;
            }
            set
            {
                m_connectionState = value;
                // Listeners are notified before the time scale changes below, so they see the new
                // state but the old time scale.
                Branevia.SuperstarSoccer.Signals.Network.OnConnectionStateChanged.Dispatch(value);

                // Freezes play only while the match timer runs, and records the old time scale
                // once. A repeated Reconnecting set must not store 0 as the scale to restore.
                if (m_connectionState == ConnectionStates.Reconnecting &&
                    MatchController.MatchTimerRunning &&
                    !m_gameWasPausedForReconnecting)
                {
                    m_gameTimescaleBeforePause = Time.timeScale;
                    m_gameWasPausedForReconnecting = true;
                    Time.timeScale = 0.0f;
                }
                else
                {
                    // Only a return to InGame restores the saved scale. Any other state leaves the
                    // game paused until InGame is set.
                    if (m_connectionState == ConnectionStates.InGame && 
                        m_gameWasPausedForReconnecting)
                    {
                        m_gameWasPausedForReconnecting = false;
                        Time.timeScale = m_gameTimescaleBeforePause;
                    }
                }
            }
        }

        /// <summary>
        /// When we say the player is connected, we mean a peer exists
        /// and the connection state is not Disconnected.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                return Peer != null && m_connectionState != ConnectionStates.Disconnected;
            }
        }

        public static bool IsInGame
        {
            get
            {
                return IsConnected && ConnectionState == ConnectionStates.InGame;
            }
        }

        public static bool IsMasterClient
        {
            get
            {
                return IsConnected && Peer.IsMasterClient;
            }
        }

        public static int LocalClientId
        {
            get
            {
                return IsConnected ? Peer.LocalClientId : -1;
            }
        }

        public static int ClientsInRoom
        {
            get
            {
                return IsConnected ? Peer.ClientsInRoom : 0;
            }
        }

        public static bool AllTeamsSelected
        {
            get
            {
                // Counts the local and remote selection flags, so the most this reaches is 2.
                return ClientsWithTeamSelectionFinished >= 2;
            }
        }

        public static string ClientName { get; private set; }

        private static bool m_localTeamWasSelected = false;
        public static bool LocalTeamWasSelected
        {
            get
            {
                return m_localTeamWasSelected;
            }
            set
            {
                // if we changed from false to true, send event
                if (!m_localTeamWasSelected && value)
                {
                    Branevia.SuperstarSoccer.Signals.Network.OnLocalTeamSelected.Dispatch();
                }
				
                m_localTeamWasSelected = value;
            }
        }

        public static bool StadiumWasSelected = false;
        public static bool RemoteTeamWasSelected = false;

        public static int ClientsWithTeamSelectionFinished
        {
            get
            {
                return (LocalTeamWasSelected ? 1 : 0) + (RemoteTeamWasSelected ? 1 : 0);
            }
        }

        public static bool IsHost { get; set; }

        public static string CurrentRoomName { get; set; }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static void SetMatchStartTime(int p_startTime)
        {
            m_matchStartTime = p_startTime;
            m_matchStartTimeIsSet = true;
        }

        [System.Serializable]
        public class DebugOptionsData
        {
            [Header("When tackled")]
            public bool AutoDribble;
            public float AutoDribbleDelay;
            public bool AutoPass;
            public float AutoPassDelay;
        }

        [SerializeField]
        private DebugOptionsData m_debugOptions = new DebugOptionsData();

        public static DebugOptionsData DebugOptions { get { return Instance.m_debugOptions; } }

        public static FieldSide LocalTeam
        {
            get
            {
                if (!IsInGame)
                    return FieldSide.Undefined;

                // The host's team is always FieldSide.Left, and the guest's is Right.
                return IsHost ? FieldSide.Left : FieldSide.Right;
            }
        }

        public static FieldSide RemoteTeam
        {
            get
            {
                if (!IsInGame)
                    return FieldSide.Undefined;

                return IsHost ? FieldSide.Right : FieldSide.Left;
            }
        }

		public static string CurrentRegion { get; set; }
		
        public static CharacterActor CurrentRemoteTarget = null;
        public static CharacterActor CurrentRemotePassTarget = null;

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static bool IsTeamLocal(FieldSide p_team)
        {
            // Mine counts as local on every client, and LocalTeam adds the guest's own side.
            return p_team == FieldSide.Mine || p_team == LocalTeam;
        }

        public static NetworkPeer Peer { get; private set; }

		/// <summary>
		/// STATIC METHOD: This method can be called from any clients at 
		/// any time and will not affect the room.
		/// </summary>
		public static void Initialize(ConnectionModes p_mode, string p_region = null, int p_regionOffset = 0)
        {
            ConnectionMode = p_mode;

            CreateInstance();

            // This is a random display name from "Player 100" to "Player 999"; the upper bound of
            // Range is exclusive for ints.
            ClientName = "Player " + Random.Range(100, 1000);

            // ConnectionModes.Undefined sets no peer, and the Peer.Initialize calls below need
            // one.
            switch (p_mode)
            {
                case ConnectionModes.LocalNetwork:
                    Peer = Instance.gameObject.AddComponent<UNetNetworkPeer>();
                    break;
                case ConnectionModes.Internet:
                    Peer = Instance.gameObject.AddComponent<PhotonNetworkPeer>();                  
                    break;
            }

            ConnectionState = ConnectionStates.Connecting;
			// A nonzero region offset takes precedence over the region name.
			if (p_regionOffset != 0)
			{
				Peer.Initialize(p_regionOffset);
			}
			else
			{
				Peer.Initialize(p_region);
			}
        }

        private static bool m_gameWasPausedForReconnecting = false;
        private static float m_gameTimescaleBeforePause = 0.0f;

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static void Disconnect()
        {            
            // Does nothing when not connected, so a repeated call does not dispatch the disconnect
            // signal twice. The peer is destroyed before the manager object.
            if (IsConnected)
            {
                Peer.Disconnect();
                Destroy(Peer);
                ConnectionState = ConnectionStates.Disconnected;
                DestroyInstance();
                CurrentRoomName = null;

                Branevia.SuperstarSoccer.Signals.Network.OnNetworkDisconnect.Dispatch();
            }
        }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static void SendPlayerState(byte[] p_data)
        {
            if (IsInGame)
                Peer.SendPlayerState(p_data);
        }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static bool GetOpenRooms(List<RoomInfo> p_result)
        {
            if (!IsConnected || ConnectionState != ConnectionStates.InLobby)
                return false;

            return Peer.GetOpenRooms(p_result);
        }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static Coroutine CreateOrJoinRoomBasedOnRating(double p_rating)
        {
            // Like CreateRoom and JoinRoom, this resets the ready and end counters, team
            // selection and the start time.
            ClientsMatchEnded = 0;
            ClientsReady = 1;
            LocalTeamWasSelected = false;
            RemoteTeamWasSelected = false;
            m_matchStartTimeIsSet = false;
            return Peer.CreateOrJoinRoomBasedOnRating(p_rating);
        }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static void CreateRoom(string p_name, byte p_maxPlayers)
        {
            // The ready count starts at 1 to cover the local client, so the start routine waits
            // for the other client only.
            ClientsMatchEnded = 0;
            ClientsReady = 1;
            LocalTeamWasSelected = false;
            RemoteTeamWasSelected = false;

            IsHost = true;
            CurrentRoomName = p_name;

            m_matchStartTimeIsSet = false;

            Peer.CreateRoom(p_name, p_maxPlayers);
        }

        /// <summary>
        /// STATIC METHOD: This method can be called from any clients at 
        /// any time and will not affect the room.
        /// </summary>
        public static void JoinRoom(string p_name)
        {
            ClientsMatchEnded = 0;
            ClientsReady = 1;
            LocalTeamWasSelected = false;
            RemoteTeamWasSelected = false;

            IsHost = false;
            CurrentRoomName = p_name;

            m_matchStartTimeIsSet = false;

            Peer.JoinRoom(p_name);
        }

        public static Signal OnJoinRoomFail = new Signal();

        public static int ClientsReady;
        public static int ClientsMatchEnded;

        private static int m_matchStartTime;
        private static bool m_matchStartTimeIsSet;

        private int m_lastPacketDelay;
        public static int LastPacketDelay
        {
            // Uses the singleton, so this fails if no instance exists.
            get { return Instance.m_lastPacketDelay; }
            set { Instance.m_lastPacketDelay = value; }
        }

        private void OnEnable()
        {
            Branevia.SuperstarSoccer.Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
            Branevia.SuperstarSoccer.Signals.Match.OnMatchQuit.AddListener(HandleMatchQuit);
        }

        private void OnDisable()
        {
            Branevia.SuperstarSoccer.Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
            Branevia.SuperstarSoccer.Signals.Match.OnMatchQuit.RemoveListener(HandleMatchQuit);
        }

        /// <summary>
        /// Counts the local end, tells the other client, and waits until both have ended. The
        /// one-second wait gives the last events time to go out before disconnecting.
        /// </summary>
        private IEnumerator MatchEndDisconnectRoutine()
        {
            ClientsMatchEnded++;
            PlayerIsReadyHandler.SendMatchEndEvent();		

            while (ClientsMatchEnded < 2)
                yield return null;
            
            yield return new WaitForSeconds(1.0f);
            Disconnect();
        }

        private void HandleMatchEnded()
        {
            StartCoroutine(MatchEndDisconnectRoutine());
        }

        private void HandleMatchQuit()
        {
            Disconnect();
        }

        private void Update()
        {
            // This runs every frame with no connection check, so Peer must already be set when the
            // manager updates.
            Peer.CheckReconnect();

            if (IsConnected)
            {
                UpdateTimestamp();
                Peer.NetworkService();
            }
        }

        /// <summary>
        /// Accepts only timestamps within 15 seconds of the local match clock. Anything at or below
        /// -999999 is always rejected.
        /// </summary>
        public static bool IsValidTimestamp(int p_timestamp)
        {
            return p_timestamp > -999999 && Mathf.Abs(p_timestamp - MatchTimestamp) < 15000;
        }

        public static int ServerTime
        {
            get
            {
                if (IsConnected)
                {
                    return Peer.ServerTime;
                }

                return 0;
            }
        }

        /// <summary>
        /// Returns -10000 until a start time is known. MatchStartRoutine waits while this is
        /// negative, so the countdown cannot begin before the start time is set.
        /// </summary>
        public static int MatchTimestamp
        {
            get
            {
                if(m_matchStartTimeIsSet)
                    return Mathf.RoundToInt(m_filteredTimestamp);
                else 
                    return -10000;
            }
        }

        private int m_lastServerTime = -1;
        private int m_lastMatchStartTime;
        private static float m_timestampCompensation = 0.0f;
        private static float m_filteredTimestamp = 0.0f;

        /// <summary>
        /// Refreshes the match clock from the server time once per frame. The first branch snaps
        /// the filtered value to the raw one when the server time jumps by more than 1000 ms or a
        /// new match start time arrives; otherwise it eases toward it so the clock moves smoothly.
        /// </summary>
        private void UpdateTimestamp()
        {
            Peer.NetworkService();

            if(Mathf.Abs(m_lastServerTime - ServerTime) > 1000 ||
               m_lastMatchStartTime != m_matchStartTime)
            {
                m_timestampCompensation = 0.0f;
                m_filteredTimestamp     = ServerTime - m_matchStartTime;
                m_lastMatchStartTime    = m_matchStartTime;
            }
            else
            {
                // if on the same millisecond, compensate with the inter frame delta
                if (ServerTime != m_lastServerTime)
                    m_timestampCompensation = 0.0f;
                else
                    m_timestampCompensation += Time.unscaledDeltaTime;

                // get raw timestamp
                float rawTimestamp = ServerTime - m_matchStartTime + m_timestampCompensation * 1000.0f;

                // Moves the filtered clock forward by real frame time first, so it keeps running
                // even if the server time stalls. The lerp below then only corrects drift.
                m_filteredTimestamp += 1000.0f * Time.unscaledDeltaTime;
                
                // filter timestamp
                m_filteredTimestamp = Mathf.Lerp(m_filteredTimestamp, rawTimestamp, 0.03f);
            }

            m_lastServerTime = ServerTime;
        }

        public static void SendEvent<T>(byte p_eventType, T p_eventData, bool p_cache = false) where T : TBase
        {
            if (IsInGame)
            {
                byte[] data = EventSerializer.Serialize<T>(p_eventData);
                Peer.SendEventRaw(p_eventType, data, p_cache);                
            }
        }

        public static void SendEvent(byte p_eventType, bool p_cache = false)
        {
            if (IsInGame)
            {
                Peer.SendEventRaw(p_eventType, null, p_cache);                
            }
        }

        public static void ReceiveEvent(byte p_eventCode, byte[] p_data, int p_senderId)
        {
            // Passes the manager instance to the dispatcher, which returns false when no handler
            // takes the code.
            if (!EventDispatcher.DispatchEvent(p_eventCode, p_data, p_senderId, Instance))
            {
                Debug.LogWarning("[NetworkManager::ReceiveEvent] Unhandled event code: " + p_eventCode);
            }
        }

        public static void ClientIsReadyForMatchStart()
        {
            // Stops any running start or end routine on this object, so only one match start
            // routine runs at a time.
            Instance.StopAllCoroutines();
            Instance.StartCoroutine( Instance.MatchStartRoutine() );
        }

        /// <summary>
        /// Runs the match start handshake in order: wait for both teams, set up the match, register
        /// local players, exchange ready, register remote players, agree a start time, then count
        /// down. Remote players are registered only after both clients are ready.
        /// </summary>
        private IEnumerator MatchStartRoutine()
        {
            // In non-normal flow the routine waits for the second client to enter the room. In
            // normal flow a departure is handled inside the ready loop instead.
            if (!GameFlowFacade.IsNormalFlow) {
                while (ClientsInRoom < 2) {
                    yield return null;
                }
            }

            // WAIT FOR OTHER TEAM'S SELECTION TO BE SENT
            while (!AllTeamsSelected)
            {
                yield return null;
            }
            
            // Host setups things
            if (!MatchController.MatchIsSetup)
            {                
                // Both sides pass the host's team first, so host and guest build the same match
                // layout.
                if (IsHost)
                {
                    yield return StartCoroutine(
                        Branevia.SuperstarSoccer.Match.MatchController.SetupMatchRoutine(
                            TeamControl.LocalPlayer, TeamControl.RemotePlayer));
                }
                else
                {
                    yield return StartCoroutine(
                        Branevia.SuperstarSoccer.Match.MatchController.SetupMatchRoutine(
                            TeamControl.RemotePlayer, TeamControl.LocalPlayer));
                }
            }

            // Registers local players to the state sync
            PlayerStateSync.Reset();
            foreach(NetworkCharacter player in FindObjectsOfType<NetworkCharacter>())
            {
                if (player.IsLocal)
                    PlayerStateSync.RegisterLocalPlayer(player);
            }

            // send ready event and wait for other player to be ready
            PlayerIsReadyHandler.SendPlayerReadyEvent();

            // MOVE TEAMS INTO PLACE AND WAIT FOR ALL PLAYERS TO LOAD BEFORE STARTING
            MatchController.MoveLocalTeamsIntoPosition();

            GenericPopupController.CallDialog(GenericPopupController.DialogTypes.WaitingForOtherPlayerToLoad);

            // ClientsReady is reset to 1 when creating or joining a room, so this waits for one
            // more ready signal. In normal flow the wait is abandoned if the other client leaves.
            while (ClientsReady < 2)
            {
                if (ClientsInRoom < 2 && GameFlowFacade.IsNormalFlow) {
                    GenericPopupController.Hide();
                    GenericPopupController.CallDialog(
                        GenericPopupController.DialogTypes.OtherPlayerLeft,
                        (int result) => {
                            GameFlowFacade.BackToMenu(false, false);
                        },
                        new string[0]
                    );
                    yield break;
                }
                yield return null;
            }

            GenericPopupController.Hide();

            // Registers remote players to the state sync
            foreach (NetworkCharacter player in FindObjectsOfType<NetworkCharacter>())
            {
                if (!player.IsLocal)
                    PlayerStateSync.RegisterRemotePlayer(player);
            }

            // master sets game start time and sends the event
            if(IsMasterClient)
            {
                const int normalGameStartDelay = 1500;
                const int tutorialGameStartDelay = 3000;

                int matchStartDelay = GameFlowFacade.IsNormalFlow ? normalGameStartDelay : tutorialGameStartDelay;

                // The master picks a start time a fixed delay ahead in server time and sends it to
                // the other client. For example, with server time 50000 in normal flow, the start
                // is 51500, and the clock reads -1500 until then.
                m_matchStartTime = ServerTime + matchStartDelay;
                m_matchStartTimeIsSet = true;

                SetMatchStartTimeHandler.SendSetMatchStartTimeEvent(m_matchStartTime);
            }

            // MOVE REMOTE PLAYER INTO PLACE AND WAIT FOR MATCH START
            MatchController.MoveRemoteTeamsIntoPosition();

            while (MatchTimestamp < 0)
            {
                yield return null;
            }

            MatchController.StartCountDown();
        }
    }
}
