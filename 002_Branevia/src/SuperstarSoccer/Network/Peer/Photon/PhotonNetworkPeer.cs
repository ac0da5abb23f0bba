/*
 * Implements the game's network peer on a Photon LoadBalancingClient. Initialization connects to
 * the first region in a ranked list and moves down the list when a region fails. Rating
 * matchmaking searches a SQL lobby with a widening rating window; if nothing is found, it creates
 * its own two-player room and waits for an opponent. Photon's state, event and response callbacks
 * set shared flags (region join, random join) that the coroutines poll every frame, and turn
 * client states into NetworkManager.ConnectionState. Client is created in InitializeRoutine, so
 * the other members assume Initialize has run, and NetworkService must keep calling Client.Service
 * for any callback to fire.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using Branevia.SuperstarSoccer.Profile;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using UnityEngine;

using Branevia.SuperstarSoccer.Config;
using ConnectionProtocol = ExitGames.Client.Photon.ConnectionProtocol;
using Hashtable = ExitGames.Client.Photon.Hashtable;

namespace Branevia.SuperstarSoccer.Network.Peer.Photon {

	internal class PhotonNetworkPeer : NetworkPeer {
		private const string defaultPhotonAppId = "YOUR_PHOTON_APP_ID";

		/// <summary>
		/// Custom room property keys. The same keys are put in CustomRoomProperties, listed in
		/// CustomRoomPropertiesForLobby and named in the SQL lobby filter, so all three places must
		/// agree.
		/// </summary>
		private const string IngameVariableName = "C1";
		private const string RatingVariableName = "C0";
		private const string PlatformVariableName = "C2";
		private const string GameVersionVariableName = "C2";

		/// <summary>
		/// Ratings are stored and filtered as integers scaled by this factor, e.g. a rating of 1.5
		/// becomes 1500.
		/// </summary>
		private const int RatingIntMultiplier = 1000;
		/// <summary>
		/// The search window half-width is ratingLimitCount * 50, tried every 0.5 s for up to 5 s,
		/// so the first pass makes at most ten attempts with windows ±50, ±100, … ±500.
		/// </summary>
		private const double RatingLimitStep = 50;
		private const float RatingStepInterval = 0.5f;
		private const float RatingMatchTimeLimit = 5;

		private enum Platforms {
			Mobile = 0,
			PS4 = 1
		}

		/// <summary>
		/// Read by both this peer and PhotonRegionDiscovery; falls back to the built-in id when no
		/// config is loaded.
		/// </summary>
		public static string PhotonAppId {
			get {
				// everything is now done over the config file
				if (ConfigLoader.LoadedConfig == null) {
					UnityEngine.Debug.LogWarning("[PhotonNetworkPeer] Config file not loaded, using default Photon App Id");
					return defaultPhotonAppId;
				}

				return ConfigLoader.LoadedConfig.multiplayer.photonAppId;
			}
		}

		public LoadBalancingClient Client { get; private set; }

		#region testing

		/// <summary>
		/// Inspector switch; Update consumes it once and disconnects Client without setting
		/// m_disconnectRequested, so it takes the unrequested-disconnect path handled by
		/// CheckReconnect.
		/// </summary>
		[UnityEngine.Header("Testing")]
		public bool TestDisconnect = false;

		#endregion testing

		/// <summary>
		/// Name of the room last reached in the Joined state; CheckReconnect uses it to rejoin that
		/// room.
		/// </summary>
		private string m_gameRoom;
		/// <summary>
		/// Cached events are added to the room cache, so players who join later still receive them.
		/// </summary>
		private ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions m_eventOptionsCached = new ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions{ CachingOption = EventCaching.AddToRoomCache };
		private ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions m_eventOptionsNotCached = ExitGames.Client.Photon.LoadBalancing.RaiseEventOptions.Default;

		private bool m_isHost = false;

		/// <summary>
		/// Set by HandleResponseAction on a JoinRandomGame response; the matchmaking coroutine
		/// clears the Returned flag before each request and polls it.
		/// </summary>
		private bool m_joinRandomRoomReturned;
		private bool m_joinRandomRoomSuccess;

		/// <summary>
		/// Set on the Authenticate response; InitializeRoutine clears the Returned flag before each
		/// region attempt.
		/// </summary>
		private bool m_joinRegionReturned;
		private bool m_joinRegionSuccess;
		/// <summary>
		/// Set by Disconnect so that InitializeRoutine stops, instead of treating the drop as a
		/// failed region and trying the next one.
		/// </summary>
		private bool m_disconnectRequested;

		public override int LocalClientId {
			// Valid only after Initialize has created Client.
			get { return Client.LocalPlayer.ID; }
		}

		public override bool IsMasterClient {
			get {
				// Handle offline as a special case
				if (NetworkManager.ConnectionState == NetworkManager.ConnectionStates.Offline) {
					return true;
				}
				return m_isHost;
			}
		}

		public override int ServerTime {
			get {
				return Client.loadBalancingPeer.ServerTimeInMilliSeconds;
			}
		}

		public override int ClientsInRoom {
			get {
				var room = Client.CurrentRoom;
				// Zero while not in a room, including while a room creation is still pending.
				return room == null ? 0 : room.PlayerCount;
			}
		}

		public override void Initialize(string p_region) {
			// A named region is put at the front of the ranked list, and index 0 selects it first.
			StartCoroutine(InitializeRoutine(p_region, 0));
		}

		public override void Initialize(int p_regionIndex) {
			// The index is taken modulo the list length, e.g. index 4 with three regions starts at
			// the second one.
			StartCoroutine(InitializeRoutine(null, p_regionIndex));
		}

		private IEnumerator InitializeRoutine(string p_region, int p_regionIndex) {
			// Callbacks are attached before any connect call, so no Authenticate response can
			// arrive unhandled.
			Client = new LoadBalancingClient(ConnectionProtocol.Udp);
			Client.OnStateChangeAction += HandleStateChangeAction;
			Client.OnEventAction += HandleEventAction;
			Client.OnOpResponseAction += HandleResponseAction;

			// AppId comes from the config, so connecting must wait until the config is loaded.
			while (ConfigLoader.IsConfigLoaded == false) {
				yield return null;
			}

			Client.AppId = PhotonAppId;

			m_bestRegions = ProfileFacade.GetBestMultiplayerRegions(300);

			if (!string.IsNullOrEmpty(p_region)) {
				m_bestRegions.Insert(0, p_region);
			}

			string regionConnected = null;
			while (regionConnected == null) {
				// A failed region is removed from the list, so the same index then points at the
				// next region: with [a,b,c] and index 0, a fails, the list becomes [b,c], and b is
				// tried.
				var region = m_bestRegions[p_regionIndex % m_bestRegions.Count];

				Log("Try to Connect to region {0}", region);
				m_joinRegionReturned = false;
				ConnectToRegion(region);

				while (!m_joinRegionReturned) {
					// A drop to Disconnected before any Authenticate response counts as a failed
					// attempt for this region.
					if (Client.State == ClientState.Disconnected) {
						// A Disconnect asked for while connecting ends the attempt; the region is not to blame.
						if (m_disconnectRequested) {
							yield break;
						}
						m_joinRegionSuccess = false;
						break;
					}
					yield return null;
				}

				if (m_joinRegionSuccess) {
					Log("Connected successfully to region {0}", region);
					regionConnected = region;
					break;
				} else {
					Log("Error connecing to region {0}", region);

					// The region's stored ping is dropped from the profile as well as from this
					// list, so it is not ranked first again.
					ProfileFacade.RemovePingForMultiplayerRegion(region);
					m_bestRegions.Remove(region);

					// With no region left, the peer gives up and disconnects.
					if (m_bestRegions.Count == 0) {
						UnityEngine.Debug.LogError("[PhotonNetworkPeer] Could not connect to any region!");
						Disconnect();
						yield break;
					}
				}
			}

			// Recorded so that CheckReconnect can reconnect to the same region.
			NetworkManager.CurrentRegion = regionConnected;
		}

		/// <summary>
		/// Shared with the SendAcks background thread; m_pauseThreadClientLock guards every change
		/// to m_pauseThreadClient.
		/// </summary>
		private System.Threading.Thread m_pauseThread;
		private LoadBalancingClient m_pauseThreadClient;
		private object m_pauseThreadClientLock = new object();

		public override void Disconnect() {
			if (NetworkManager.IsConnected) {
				// The flag is set before the disconnect, so InitializeRoutine sees it when it
				// polls the Disconnected state.
				m_disconnectRequested = true;
				Client.Disconnect();
				Client.loadBalancingPeer.StopThread();
			}
		}

		/// <summary>
		/// Appends only room names from Client.RoomInfoList without clearing p_result, and returns
		/// false outside the lobby.
		/// </summary>
		public override bool GetOpenRooms(List<RoomInfo> p_result) {
			if (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby) {
				return false;
			}

			foreach (var key in Client.RoomInfoList.Keys) {
				var room = new RoomInfo();
				room.Name = key;
				p_result.Add(room);
			}

			return true;
		}

		public override void CreateRoom(string p_name, byte p_maxPlayers) {
			// Marked as host before the request, because room creation only completes later.
			m_isHost = true;
			Client.OpCreateRoom(p_name, new ExitGames.Client.Photon.LoadBalancing.RoomOptions { MaxPlayers = p_maxPlayers }, ExitGames.Client.Photon.LoadBalancing.TypedLobby.Default);
		}

		public override void JoinRoom(string p_name) {
			m_isHost = false;
			Client.OpJoinRoom(p_name);
		}

		public override Coroutine CreateOrJoinRoomBasedOnRating(double p_rating) {
			// Returned so callers can yield until matchmaking has finished.
			return StartCoroutine(CreateOrJoinRoomBasedOnRatingRoutine(p_rating));
		}

		private IEnumerator CreateOrJoinRoomBasedOnRatingRoutine(double p_rating) {
			// The rating search needs a SQL lobby, and rooms created later go into this same
			// lobby, so other searchers can find them.
			var lobby = new TypedLobby("matchmaked", LobbyType.SqlLobby);
			var ratingStep = RatingLimitStep;
			// To avoid unnecessary slow downs, we'll start with ridiculously slim margins, and expand iteratively instead of the other way around
			var ratingLimitCount = 1;
			var foundRoom = false;
			var matchmakingFinished = false;
			Log("CreateOrJoinRoomBasedOnRatingRoutine rating:{0}", p_rating);
			var currentPlatform = (int)Platforms.Mobile;
			NetworkManager.ClientsReady = 1;
			NetworkManager.RemoteTeamWasSelected = false;


			// True only for the first pass. After a created room gets no opponent, later passes
			// use an open rating range and make a single join attempt each.
			bool firstTime = true;

			while (!matchmakingFinished) {
				Log("Waiting for state == JoinedLobby");
				// Each pass starts in the lobby; after OpLeaveRoom the client has to get back to
				// JoinedLobby first.
				while (Client.State != ClientState.JoinedLobby) {
					yield return null;
				}

				var elapsedTime = 0f;
				while (elapsedTime < RatingMatchTimeLimit) {
					var ratingLimit = ratingLimitCount * ratingStep;

					// Example: p_rating 1.5 on the first attempt gives a window of ±50, so the
					// bounds are -48500 and 51500.
					int intMinRating = (int)Math.Round((p_rating - ratingLimit) * RatingIntMultiplier);
					int intMaxRating = (int)Math.Round((p_rating + ratingLimit) * RatingIntMultiplier);

					if (firstTime == false) {
						intMinRating = 0;
						// The open range covers every rating a created room can hold, since those
						// are clamped to 0–3000.
						intMaxRating = 9999 * RatingIntMultiplier;
					}

					// Matches rooms within the rating bounds whose in-game property is 0 and whose
					// platform property equals currentPlatform.
					var lobbyFilter = string.Format("{0} > {1} AND {0} < {2} AND {3} = 0 AND {4} = {5}",
						RatingVariableName, intMinRating, intMaxRating, IngameVariableName, PlatformVariableName, currentPlatform);

					Log("Try to join room with filter: {0}", lobbyFilter);

					m_joinRandomRoomReturned = false;
					// Asks for a random room with at most 2 players in the matchmaking lobby,
					// using the filter.
					Client.OpJoinRandomRoom(null, 2, MatchmakingMode.FillRoom, lobby, lobbyFilter);

					while (!m_joinRandomRoomReturned) {
						yield return null;
					}

					foundRoom = m_joinRandomRoomSuccess;

					// A found room ends the search; on later passes the single attempt ends it
					// either way.
					if (foundRoom || firstTime == false) {
						break;
					} else {
						yield return new WaitForSeconds(RatingStepInterval);
						elapsedTime += RatingStepInterval;

						ratingLimitCount++;
					}
				}

				if (foundRoom) {
					Log("found room");
					// Explicitly set this up here to ensure this flag is up to date
					// This is necessary because OpCreateRoom is asyncronous...
					NetworkManager.IsHost = false;
					m_isHost = false;

					// Room properties can only be set once the join has completed.
					while (Client.State != ClientState.Joined) {
						yield return null;
					}

					// Setting the in-game property to 1 makes the filter's "= 0" condition exclude
					// this room from other searches.
					Hashtable roomProps = new Hashtable() {
                        { IngameVariableName, 1 }
                    };

					Client.OpSetCustomPropertiesOfRoom(roomProps);


					matchmakingFinished = true;
				} else {
					Log("no room found");
					// Create room
					var intRating = Mathf.Clamp((int)Math.Round(p_rating * RatingIntMultiplier), 0, 3000);

					var roomOptions = new ExitGames.Client.Photon.LoadBalancing.RoomOptions {
						CustomRoomPropertiesForLobby = new string[] { RatingVariableName, IngameVariableName, PlatformVariableName },
						CustomRoomProperties = new Hashtable { { RatingVariableName, intRating }, { IngameVariableName, 0 }, { PlatformVariableName, currentPlatform } }
					};
					roomOptions.MaxPlayers = 2;
					Client.OpCreateRoom(null, roomOptions, lobby);

					// Now we wait for another user to join the room, up to 7 seconds, then if no one enters, we restart the search for a suitable room
					elapsedTime = 0;
					float timeToWait = UnityEngine.Random.Range(3f, 7f); // to enhance "Who will enter first" 
					// Unscaled time keeps the wait independent of Time.timeScale; ClientsInRoom
					// stays 0 until the creation completes.
					while (ClientsInRoom < 2 && elapsedTime < timeToWait) {
						elapsedTime += Time.unscaledDeltaTime;
						yield return null;
					}

					if (ClientsInRoom > 1) {
						Log("someone entered our room.");
						NetworkManager.IsHost = true;
						m_isHost = true;
						matchmakingFinished = true;
					} else {
						Log("no one entered our room. back to search");
						// After leaving, the loop waits for JoinedLobby again and then searches
						// with open bounds.
						firstTime = false;
						Client.OpLeaveRoom();
					}
				}
			}
		}

		private List<string> m_bestRegions;
		private int m_currentRegionIndex;

		/// <summary>
		/// Turns responses into the poll flags. A failed random join still sets
		/// m_joinRandomRoomReturned, so matchmaking moves on instead of waiting forever.
		/// </summary>
		private void HandleResponseAction(OperationResponse p_response) {
			Log("HandleResponseAction: {0}", p_response);

			if (p_response.OperationCode == OperationCode.Authenticate) {
				m_joinRegionReturned = true;
				m_joinRegionSuccess = p_response.ReturnCode == ErrorCode.Ok;
			}

			if (p_response.OperationCode == OperationCode.JoinRandomGame) {
				m_joinRandomRoomReturned = true;
				m_joinRandomRoomSuccess = p_response.ReturnCode == ErrorCode.Ok;
			}

			// Only a failed direct join (OpJoinRoom) raises OnJoinRoomFail.
			if (p_response.OperationCode == OperationCode.JoinGame
			&& p_response.ReturnCode != ErrorCode.Ok) {
				NetworkManager.OnJoinRoomFail.Dispatch();
			}
		}

		/// <summary>
		/// Meant to be called repeatedly. Losing the room switches to Reconnecting; in that state
		/// the room is rejoined once it shows up in the lobby list; and a Disconnected client
		/// reconnects to the recorded region.
		/// </summary>
		public override void CheckReconnect() {
			if (NetworkManager.ConnectionState == NetworkManager.ConnectionStates.Reconnecting) {
				if (Client.State == ClientState.JoinedLobby
				&& Client.RoomInfoList.ContainsKey(m_gameRoom)) {
					Client.OpJoinRoom(m_gameRoom);
				}
			} else if (!string.IsNullOrEmpty(m_gameRoom) && Client.State != ClientState.Joined) {
				Log("try to reconnect because state = {0}", Client.State);
				NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Reconnecting;
			}

			if (Client.State == ClientState.Disconnected) {
				ConnectToRegion(NetworkManager.CurrentRegion);
			}
		}

		public override void NetworkService() {
			// Drives Photon's send/receive; all handlers in this class run from inside this call.
			Client.Service();
		}

		public override void SendEventRaw(byte p_eventType, byte[] p_data = null, bool p_cache = false, bool p_reliable = true) {
			// Outside a game the event is dropped with a warning; p_cache selects the room-cache
			// options.
			if (NetworkManager.IsInGame) {
				Client.OpRaiseEvent(p_eventType, p_data, p_reliable, p_cache ? m_eventOptionsCached : m_eventOptionsNotCached);
			} else {
				UnityEngine.Debug.LogWarning("[NetworkManager] Trying to send gameplay event " + p_eventType + " but game is not connected! This will cause desync issues.");
			}
		}

		private void Update() {
			if (TestDisconnect == true) {
				TestDisconnect = false;
				Client.Disconnect();
			}
		}

		private void ConnectToRegion(string p_region) {
			Client.ConnectToRegionMaster(p_region);
		}

		/// <summary>
		/// While Reconnecting, intermediate states leave ConnectionState unchanged, so the
		/// reconnect flow keeps running until Joined or a disconnect overrides it.
		/// </summary>
		private void HandleStateChangeAction(ClientState p_state) {
			Log("HandleStateChangeAction {0}", p_state);

			switch (p_state) {
				case ClientState.Disconnecting:
				case ClientState.Disconnected: {
						NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Disconnected;
						break;
					}
				case ClientState.Leaving:
				case ClientState.Left: {
						NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Disconnected;
						break;
					}
				case ClientState.ConnectedToMaster:
				case ClientState.ConnectingToMasterserver:
				case ClientState.ConnectedToNameServer:
				case ClientState.Authenticating: 
				case ClientState.Authenticated: 
				case ClientState.ConnectingToNameServer: {
						if (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.Reconnecting) {
							NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Connecting;
						}
						break;
					}
				case ClientState.JoinedLobby: {
						if (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.Reconnecting) {
							NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InLobby;
						}
						break;
					}
				case ClientState.ConnectingToGameserver:
				case ClientState.ConnectedToGameserver:
				case ClientState.Joining: {
						if (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.Reconnecting) {
							NetworkManager.ConnectionState = NetworkManager.ConnectionStates.JoiningGame;
						}
						break;
					}
				case ClientState.Joined: {
						NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InGame;
						// Recorded for CheckReconnect and published through NetworkManager.
						m_gameRoom = Client.CurrentRoom.Name;
						NetworkManager.CurrentRoomName = m_gameRoom;
						break;
					}
			}
		}

		private void HandleEventAction(EventData p_data) {
			// -1 stands for "no sender" when the event carries no actor number.
			int senderId = -1;
			object idObj;
			if (p_data.Parameters.TryGetValue(ParameterCode.ActorNr, out idObj)) {
				senderId = (int)idObj;
			}

			// Photon's own events use codes 200 and above; only lower codes are game events passed
			// to NetworkManager.
			var customEvent = p_data.Code < 200;

			byte[] eventData = null;
			if (p_data.Parameters.ContainsKey(ParameterCode.CustomEventContent)) {
				// eventData stays null when the content is missing or is not a byte array.
				eventData = p_data.Parameters[ParameterCode.CustomEventContent] as byte[];
			}

			if (customEvent) {
				NetworkManager.ReceiveEvent(p_data.Code, eventData, senderId);
			}
		}

		/// <summary>
		/// On pause, a background thread sends acknowledgements every 100 ms to keep the connection
		/// alive. On resume, clearing the shared client under the lock makes that thread exit, and
		/// one Service call then processes what has queued up.
		/// </summary>
		public void OnApplicationPause(bool willPause) {
			// Send keep alive requests on separate thread if paused
			if (willPause) {
				lock (m_pauseThreadClientLock) {
					m_pauseThreadClient = Client;
				}
				m_pauseThread = new System.Threading.Thread(SendAcks);
				// Make this thread die with main thread
				m_pauseThread.IsBackground = true;
				m_pauseThread.Start();
			} else {
				lock (m_pauseThreadClientLock) {
					m_pauseThreadClient = null;
				}
			}

			if (Client == null
			|| Client.loadBalancingPeer == null) {
				return;
			}

			if (!willPause) {
				Client.loadBalancingPeer.Service();
			}
		}

		private void SendAcks() {
			// The field is checked again under the lock, because the main thread can clear it
			// between the loop test and the call.
			while (m_pauseThreadClient != null) {
				// Lock on client while performing this call
				lock (m_pauseThreadClientLock) {
					if (m_pauseThreadClient != null) {
						m_pauseThreadClient.loadBalancingPeer.SendAcksOnly();
					} else {
						break;
					}
				}
				Thread.Sleep(100);
			}
		}

		private void OnApplicationQuit() {
			Client.Disconnect();
			Client.loadBalancingPeer.StopThread();
		}
	}
}
