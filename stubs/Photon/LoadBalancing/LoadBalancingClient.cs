// Stand-in for the Photon LoadBalancing client: connects to the in-process Photon cloud; results come through Service().
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class LoadBalancingClient
	{
		public Action<ClientState> OnStateChangeAction;
		public Action<OperationResponse> OnOpResponseAction;
		public Action<EventData> OnEventAction;

		public readonly LoadBalancingPeer loadBalancingPeer = new LoadBalancingPeer();

		string region;

		/// <summary>
		/// The protocol argument is ignored here, while the Photon client builds its peer with it.
		/// </summary>
		public LoadBalancingClient(ConnectionProtocol protocol)
		{
			LocalPlayer = new Player();
		}

		/// <summary>
		/// AppId is never read in this stub, so any value connects, whereas the Photon cloud
		/// refuses an unknown AppId.
		/// </summary>
		public string AppId { get; set; }

		public ClientState State { get; private set; }

		public Player LocalPlayer { get; private set; }

		public Room CurrentRoom { get; private set; }

		public string[] AvailableRegions { get; private set; }

		public string[] AvailableRegionsServers { get; private set; }

		// Rooms of the default lobby, while the client is in it.
		public Dictionary<string, Room> RoomInfoList
		{
			get { return State == ClientState.JoinedLobby ? PhotonCloud.ListRooms(region) : new Dictionary<string, Room>(); }
		}

		bool IsDisconnected
		{
			get { return State == ClientState.Uninitialized || State == ClientState.Disconnected; }
		}

		public bool ConnectToNameServer()
		{
			if (!IsDisconnected)
			{
				return false;
			}
			SetState(ClientState.ConnectingToNameServer);
			loadBalancingPeer.Enqueue(() => SetState(ClientState.ConnectedToNameServer));
			return true;
		}

		// Authenticates for the region on the name server, then enters the region master's default lobby.
		public bool ConnectToRegionMaster(string region)
		{
			if (!IsDisconnected)
			{
				return false;
			}
			SetState(ClientState.ConnectingToNameServer);
			loadBalancingPeer.Enqueue(() =>
			{
				SetState(ClientState.ConnectedToNameServer);
				SetState(ClientState.Authenticating);
				if (!PhotonCloud.HasRegion(region))
				{
					Respond(OperationCode.Authenticate, ErrorCode.InvalidRegion);
					Disconnect();
					return;
				}
				this.region = region;
				Respond(OperationCode.Authenticate, ErrorCode.Ok);
				SetState(ClientState.ConnectingToMasterserver);
				SetState(ClientState.ConnectedToMaster);
				SetState(ClientState.JoinedLobby);
			});
			return true;
		}

		public bool OpGetRegions()
		{
			if (State != ClientState.ConnectedToNameServer)
			{
				return false;
			}
			loadBalancingPeer.Enqueue(() =>
			{
				AvailableRegions = PhotonCloud.Regions;
				AvailableRegionsServers = PhotonCloud.RegionServers;
				Respond(OperationCode.GetRegions, ErrorCode.Ok);
			});
			return true;
		}

		public bool OpCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
		{
			if (State != ClientState.JoinedLobby)
			{
				return false;
			}
			if (roomName != null && PhotonCloud.FindRoom(region, roomName) != null)
			{
				return EnterRoom(OperationCode.CreateGame, ErrorCode.GameIdAlreadyExists, null);
			}
			return EnterRoom(OperationCode.CreateGame, ErrorCode.Ok, PhotonCloud.CreateRoom(region, roomName, roomOptions, typedLobby));
		}

		public bool OpJoinRoom(string roomName)
		{
			if (State != ClientState.JoinedLobby)
			{
				return false;
			}
			var room = PhotonCloud.FindRoom(region, roomName);
			return EnterRoom(OperationCode.JoinGame, room == null ? ErrorCode.GameDoesNotExist : room.IsFull ? ErrorCode.GameFull : ErrorCode.Ok, room);
		}

		/// <summary>
		/// Here expectedCustomRoomProperties and matchingType are ignored, unlike Photon, which
		/// uses both in choosing a room.
		/// </summary>
		public bool OpJoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
		{
			if (State != ClientState.JoinedLobby)
			{
				return false;
			}
			var room = PhotonCloud.FindRandomRoom(region, expectedMaxPlayers, typedLobby, sqlLobbyFilter);
			return EnterRoom(OperationCode.JoinRandomGame, room == null ? ErrorCode.NoRandomMatchFound : ErrorCode.Ok, room);
		}

		// The cloud seats the player at once; the response and the states up to Joined come with Service().
		bool EnterRoom(byte operationCode, short returnCode, Room room)
		{
			SetState(ClientState.Joining);
			if (returnCode != ErrorCode.Ok)
			{
				loadBalancingPeer.Enqueue(() =>
				{
					SetState(ClientState.JoinedLobby);
					Respond(operationCode, returnCode);
				});
				return true;
			}
			loadBalancingPeer.Enqueue(() =>
			{
				Respond(operationCode, returnCode);
				SetState(ClientState.ConnectingToGameserver);
				SetState(ClientState.ConnectedToGameserver);
				SetState(ClientState.Joined);
			});
			CurrentRoom = room;
			LocalPlayer.ID = room.Enter(this);
			return true;
		}

		// Back to the region master's default lobby.
		public bool OpLeaveRoom()
		{
			if (State != ClientState.Joined)
			{
				return false;
			}
			LeaveRoom();
			SetState(ClientState.Leaving);
			loadBalancingPeer.Enqueue(() =>
			{
				Respond(OperationCode.Leave, ErrorCode.Ok);
				SetState(ClientState.ConnectingToMasterserver);
				SetState(ClientState.ConnectedToMaster);
				SetState(ClientState.JoinedLobby);
			});
			return true;
		}

		public bool OpSetCustomPropertiesOfRoom(Hashtable propertiesToSet)
		{
			if (State != ClientState.Joined)
			{
				return false;
			}
			// In this stub the other players get no property-changed event, unlike Photon, which
			// broadcasts the change to them.
			CurrentRoom.SetProperties(propertiesToSet);
			loadBalancingPeer.Enqueue(() => Respond(OperationCode.SetProperties, ErrorCode.Ok));
			return true;
		}

		// Goes to the other players in the room; cached events also reach players who join later.
		public bool OpRaiseEvent(byte eventCode, object customEventContent, bool sendReliable, RaiseEventOptions raiseEventOptions)
		{
			if (State != ClientState.Joined)
			{
				return false;
			}
			// sendReliable is ignored here and every event is delivered, unlike Photon, where an
			// unreliable event may be lost.
			bool cached = raiseEventOptions != null && raiseEventOptions.CachingOption == EventCaching.AddToRoomCache;
			CurrentRoom.RaiseEvent(this, eventCode, customEventContent, cached);
			return true;
		}

		public void Service()
		{
			loadBalancingPeer.Service();
		}

		public void Disconnect()
		{
			if (IsDisconnected)
			{
				return;
			}
			LeaveRoom();
			region = null;
			loadBalancingPeer.Clear();
			// Here Disconnected is reached within this call, whereas the Photon client reports it
			// only later, through Service, once the connection has closed.
			SetState(ClientState.Disconnecting);
			SetState(ClientState.Disconnected);
		}

		internal void Receive(EventData data)
		{
			loadBalancingPeer.Enqueue(() =>
			{
				if (OnEventAction != null)
				{
					OnEventAction(data);
				}
			});
		}

		void LeaveRoom()
		{
			if (CurrentRoom != null)
			{
				CurrentRoom.Leave(this);
				CurrentRoom = null;
			}
		}

		void SetState(ClientState state)
		{
			State = state;
			if (OnStateChangeAction != null)
			{
				OnStateChangeAction(state);
			}
		}

		void Respond(byte operationCode, short returnCode)
		{
			if (OnOpResponseAction != null)
			{
				OnOpResponseAction(new OperationResponse { OperationCode = operationCode, ReturnCode = returnCode });
			}
		}
	}
}
