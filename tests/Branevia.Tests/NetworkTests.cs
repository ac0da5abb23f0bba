using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Backend;
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Peer.Photon;
using Branevia.SuperstarSoccer.Network.Peer.UNet;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Platform;
using Branevia.SuperstarSoccer.Platform.v10;
using Branevia.SuperstarSoccer.Profile;
using ExitGames.Client.Photon;
using ExitGames.Client.Photon.LoadBalancing;
using Thrift.Protocol;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;
using NetSignals = Branevia.SuperstarSoccer.Signals.Network;
using States = Branevia.SuperstarSoccer.Network.NetworkManager.ConnectionStates;

namespace Branevia.Tests
{
	/// <summary>
	/// The game's network: events and player states on the wire, their dispatch, online matchmaking (Photon peer), LAN
	/// play (UNet peer), the manager's connection flow. The other client is a Photon client or UNet host in this
	/// process speaking the game's events; the PS backend is the stand-in (stubs/Backend) on 127.0.0.1.
	/// </summary>
	public class NetworkTests : IDisposable
	{
		// For the whole run, so calls still queued when a test ends are answered too.
		static readonly Server s_backend = new Server("http://127.0.0.1:0/api/v10");

		static Action s_rivalFrame;
		readonly List<string> m_exceptions = new List<string>();
		PhotonRival m_rival;

		public NetworkTests()
		{
			s_rivalFrame = null;
			Assert.True(RunUntil(() => ConfigLoader.IsConfigLoaded));
			ConfigLoader.LoadedConfig.backend.rootEndpoint = s_backend.Root;
			Matchmaker.AbortMatchmaking();
			SceneManager.LoadScene("Test");
			EngineLoop.Frame();
			// A fresh profile; the second load reads the saved copy, so the game's shared default is left as it is.
			PlayerPrefs.DeleteAll();
			ProfileFacade.Initialize();
			ProfileFacade.Initialize();
			// The regions and their pings, as the boot's region discovery finds and stores them.
			new GameObject("PhotonRegionDiscovery").AddComponent<PhotonRegionDiscovery>();
			Assert.True(RunUntil(() => ProfileFacade.GetBestMultiplayerRegions()?.Count == 2));
			NetworkManager.CurrentRegion = null;
			// As the menu's flows set it.
			GameFlowFacade.IsNormalFlow = true;
			Application.logMessageReceived += Collect;
		}

		public void Dispose()
		{
			Application.logMessageReceived -= Collect;
			Matchmaker.AbortMatchmaking();
			if (m_rival != null)
				m_rival.Client.Disconnect();
			NetworkTransport.Shutdown();
			// The backend answers calls in order, so once this one returns the queue is empty.
			bool drained = false;
			PlatformFacade.GetServerTime(result => drained = true);
			RunUntil(() => drained);
			GameFlowFacade.IsNormalFlow = false;
			Assert.Empty(m_exceptions);
		}

		void Collect(string message, string stackTrace, LogType type)
		{
			if (type == LogType.Exception)
				m_exceptions.Add(message);
		}

		// Runs frames, the other client's too, with a little real time for the backend, until the condition holds.
		static bool RunUntil(Func<bool> condition, int maxFrames = 2000)
		{
			for (int i = 0; !condition(); i++)
			{
				if (i == maxFrames)
					return false;
				EngineLoop.Frame();
				if (s_rivalFrame != null)
					s_rivalFrame();
				Thread.Sleep(1);
			}
			return true;
		}

		// The events the other client received from the game: code and payload.
		class Rival
		{
			protected readonly List<Tuple<byte, byte[]>> m_received = new List<Tuple<byte, byte[]>>();

			public bool Got(byte code)
			{
				return m_received.Any(e => e.Item1 == code);
			}

			public T Read<T>(byte code) where T : TBase, new()
			{
				return EventSerializer.Deserialize<T>(m_received.Last(e => e.Item1 == code).Item2);
			}
		}

		sealed class PhotonRival : Rival
		{
			public readonly LoadBalancingClient Client = new LoadBalancingClient(ConnectionProtocol.Udp) { AppId = "local" };

			public PhotonRival()
			{
				Client.OnEventAction += e => m_received.Add(Tuple.Create(e.Code, e.Parameters[ParameterCode.CustomEventContent] as byte[]));
				Client.ConnectToRegionMaster(ProfileFacade.GetBestMultiplayerRegions()[0]);
				s_rivalFrame = Client.Service;
			}

			public void Send(byte code, TBase data)
			{
				Client.OpRaiseEvent(code, data == null ? null : EventSerializer.Serialize(data), true, RaiseEventOptions.Default);
			}
		}

		sealed class LanRival : Rival
		{
			const int BroadcastPort = 48987;
			const int ServerPort = 48988;
			readonly int m_socket;
			readonly byte[] m_buffer = new byte[2048];
			int m_connection = -1;

			public LanRival(int port = ServerPort)
			{
				NetworkTransport.Init();
				// The game's channels: reliable, then unreliable.
				ConnectionConfig config = new ConnectionConfig();
				config.AddChannel(QosType.ReliableSequenced);
				config.AddChannel(QosType.UnreliableSequenced);
				m_socket = NetworkTransport.AddHost(new HostTopology(config, 1), port);
				Assert.NotEqual(-1, m_socket);
				s_rivalFrame = Pump;
			}

			static int AddBroadcastHost(int port)
			{
				ConnectionConfig config = new ConnectionConfig();
				config.AddChannel(QosType.Unreliable);
				return NetworkTransport.AddHost(new HostTopology(config, 1), port);
			}

			public void Advertise(string room, string user)
			{
				byte[] message = UNetUtils.GetBytes("Branevia.SS2016!UNetNetworkPeer:" + room + ":" + user);
				byte error;
				Assert.True(NetworkTransport.StartBroadcastDiscovery(AddBroadcastHost(0), BroadcastPort, 175392409, 1, 1, message, message.Length, 400, out error));
			}

			// Hears the next broadcast on the discovery port and connects to its sender's game socket.
			public string ListenAndConnect()
			{
				int listener = AddBroadcastHost(BroadcastPort);
				byte error;
				NetworkTransport.SetBroadcastCredentials(listener, 175392409, 1, 1, out error);
				byte[] buffer = new byte[1024];
				int connection, channel, size, port;
				string address;
				Assert.True(RunUntil(() => NetworkTransport.ReceiveFromHost(listener, out connection, out channel, buffer, buffer.Length, out size, out error) == NetworkEventType.BroadcastEvent));
				NetworkTransport.GetBroadcastConnectionMessage(listener, buffer, buffer.Length, out size, out error);
				NetworkTransport.GetBroadcastConnectionInfo(listener, out address, out port, out error);
				NetworkTransport.RemoveHost(listener);
				m_connection = NetworkTransport.Connect(m_socket, address, ServerPort, 0, out error);
				return UNetUtils.GetString(buffer.Take(size).ToArray());
			}

			public void Pump()
			{
				int connection, channel, size;
				byte error;
				NetworkEventType type;
				while ((type = NetworkTransport.ReceiveFromHost(m_socket, out connection, out channel, m_buffer, m_buffer.Length, out size, out error)) != NetworkEventType.Nothing)
				{
					if (type == NetworkEventType.ConnectEvent)
						m_connection = connection;
					else if (type == NetworkEventType.DataEvent)
						m_received.Add(Tuple.Create(m_buffer[0], m_buffer.Skip(1).Take(size - 1).ToArray()));
				}
			}

			// The game's frame: the event code, then the payload, on the reliable channel.
			public void Send(byte code, TBase data)
			{
				byte[] frame = new[] { code }.Concat(EventSerializer.Serialize(data)).ToArray();
				byte error;
				Assert.True(NetworkTransport.Send(m_socket, m_connection, 0, frame, frame.Length, out error));
			}
		}

		// The game and the rival in one Photon room, created by the game (as after a backend create_room) or by the rival.
		PhotonRival InRoomWithRival(bool gameHosts = true)
		{
			NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet);
			m_rival = new PhotonRival();
			Assert.True(RunUntil(() => NetworkManager.ConnectionState == States.InLobby && m_rival.Client.State == ClientState.JoinedLobby));
			if (gameHosts)
			{
				NetworkManager.CreateRoom("room-x", 2);
				Assert.True(RunUntil(() => NetworkManager.IsInGame));
				m_rival.Client.OpJoinRoom("room-x");
			}
			else
			{
				m_rival.Client.OpCreateRoom("room-x", new RoomOptions { MaxPlayers = 2 }, TypedLobby.Default);
				Assert.True(RunUntil(() => m_rival.Client.State == ClientState.Joined));
				NetworkManager.JoinRoom("room-x");
			}
			Assert.True(RunUntil(() => NetworkManager.IsInGame && NetworkManager.ClientsInRoom == 2 && m_rival.Client.State == ClientState.Joined));
			return m_rival;
		}

		// Online casual matchmaking as the menu starts it, the rival being the other player.
		PhotonRival MatchmakeCasualWithRival()
		{
			m_rival = new PhotonRival();
			Matchmaker.Matchmake(Matchmaker.MatchmakingType.OnlineCasual);
			RivalMatchmakes();
			Assert.True(RunUntil(() => m_rival.Got(EventCodes.UpdatePlayerInfo)));
			return m_rival;
		}

		// Once the game waits for a match, the rival asks the backend for one too (over the game's platform caller, the
		// one of this process): the backend sends it to a room and has the game create that room, which it then joins.
		string RivalMatchmakes()
		{
			Assert.True(RunUntil(() => NetworkManager.ConnectionState == States.InLobby && m_rival.Client.State == ClientState.JoinedLobby));
			// The game asks on reaching the lobby; a frame lets its call go first.
			EngineLoop.Frame();
			MatchmakeResult match = null;
			PlatformFacade.Games.Matchmake(NetworkManager.CurrentRegion, "rival", 1000, 0, 3000, r => match = r);
			Assert.True(RunUntil(() => match != null && NetworkManager.IsInGame));
			Assert.Equal("join_room", match.result.status);
			Assert.Equal(match.result.roomId, NetworkManager.CurrentRoomName);
			m_rival.Client.OpJoinRoom(match.result.roomId);
			Assert.True(RunUntil(() => NetworkManager.ClientsInRoom == 2 && m_rival.Client.State == ClientState.Joined));
			return match.result.roomId;
		}

		// The state sync of a fresh manager, with the bounds the match setup gives it: the field a tenth wider, heights 0 to 10.
		static PlayerStateSync StateSync()
		{
			NetworkManager.Initialize(NetworkManager.ConnectionModes.LocalNetwork);
			PlayerStateSync sync = UnityEngine.Object.FindObjectsOfType<PlayerStateSync>().Single();
			sync.MinPositionReference = new Vector3(-38.5f, 0f, -22f);
			sync.MaxPositionReference = new Vector3(38.5f, 10f, 22f);
			return sync;
		}

		// A value of each field type the events carry; the seed makes each field's value its own.
		static object Sample(Type type, int seed)
		{
			if (type == typeof(sbyte))
				return (sbyte)(seed * 37 % 256 - 128);
			if (type == typeof(int))
				return seed * 104729 - 700000;
			if (type == typeof(bool))
				return seed % 2 == 0;
			if (type == typeof(double))
				return seed + 0.125;
			if (type == typeof(string))
				return "Marceline Ünd " + seed;
			if (type == typeof(List<string>))
				return new List<string> { "item_" + seed, "" };
			if (type == typeof(PackedVector3))
				return new PackedVector3(new Vector3(seed * 1.5f, -1000f, -seed * 0.001f));
			return new PackedFixed(seed * 1000.5f);
		}

		static object Plain(object value)
		{
			if (value is PackedVector3)
				return ((PackedVector3)value).AsUnityVector3;
			if (value is PackedFixed)
				return ((PackedFixed)value).ToFloat();
			return value is List<string> ? string.Join("|", (List<string>)value) : value;
		}

		[Fact]
		public void InMatchEventsReadBackFromTheirCompactBytes()
		{
			Type[] events = typeof(TackleEvent).Assembly.GetTypes().Where(t => t.Namespace == typeof(TackleEvent).Namespace && typeof(TBase).IsAssignableFrom(t)).ToArray();
			Assert.True(events.Length > 30);
			int seed = 0;
			foreach (Type type in events.Where(t => t != typeof(PackedVector3) && t != typeof(PackedFixed)))
			{
				object sent = Activator.CreateInstance(type);
				foreach (PropertyInfo field in type.GetProperties())
					field.SetValue(sent, Sample(field.PropertyType, ++seed));
				byte[] bytes = (byte[])typeof(EventSerializer).GetMethod("Serialize").MakeGenericMethod(type).Invoke(null, new[] { sent });
				object got = typeof(EventSerializer).GetMethod("Deserialize").MakeGenericMethod(type).Invoke(null, new object[] { bytes });
				foreach (PropertyInfo field in type.GetProperties())
					Assert.True(Equals(Plain(field.GetValue(sent)), Plain(field.GetValue(got))), type.Name + "." + field.Name);
			}

			// Senders reuse the pooled event at once; the bytes sent before stay as they were.
			TackleEvent tackle = EventPool<TackleEvent>.Get();
			tackle.MechanicId = 70001;
			byte[] first = EventSerializer.Serialize(tackle);
			tackle.MechanicId = 70002;
			Assert.Equal(70002, EventSerializer.Deserialize<TackleEvent>(EventSerializer.Serialize(tackle)).MechanicId);
			Assert.Equal(70001, EventSerializer.Deserialize<TackleEvent>(first).MechanicId);
		}

		[Fact]
		public void PlayerStatePacksIntoSixBytesAndReadsBack()
		{
			StateSync();
			PlayerState sent = PlayerStateSync.AllocateState();
			sent.CharacterId = new CharacterId(FieldSide.Right, TeamPosition.Child2);
			sent.Position = new Vector3(12.3f, 0f, -4.5f);
			sent.LookDirection = new Vector3(-0.6f, 0f, 0.8f);
			sent.Velocity = 7f * sent.LookDirection;
			byte[] data = new byte[12];

			Assert.Equal(9, sent.Serialize(data, 3));
			PlayerState got = PlayerStateSync.AllocateState();
			Assert.Equal(9, got.Deserialize(data, 3));

			Assert.Equal(FieldSide.Right, got.CharacterId.Team);
			Assert.Equal(TeamPosition.Child2, got.CharacterId.TeamPosition);
			Assert.InRange(Vector3.Distance(sent.Position, got.Position), 0f, 0.05f);
			Assert.InRange(Vector3.Angle(sent.LookDirection, got.LookDirection), 0f, 1.5f);
			Assert.InRange(got.Velocity.magnitude, 7f - 0.12f, 7f + 0.12f);
		}

		[Fact]
		public void EventsFromTheOtherClientReachTheirHandlers()
		{
			PhotonRival rival = InRoomWithRival();
			Assert.Equal(1, NetworkManager.ClientsReady);
			Assert.True(NetworkManager.MatchTimestamp < 0);

			rival.Send(EventCodes.SetMatchStartTime, new SetMatchStartTimeEvent { MatchStartTime = NetworkManager.ServerTime - 2000 });
			rival.Send(EventCodes.PlayerIsReady, null);
			rival.Send(EventCodes.MatchEnd, null);
			// A keeper's save, with no keeper on this side (no match loaded): nothing to replay.
			rival.Send(EventCodes.GKReaction, new GKReactionEvent { Team = (sbyte)FieldSide.Left, InterceptPosition = new PackedVector3(Vector3.zero), InterceptPositionTime = new PackedFixed(0.5f), PalmReboundVector = new PackedVector3(Vector3.zero) });
			rival.Send(EventCodes.TeamSelectionFinished, new TeamSelectionFinishedEvent { TeamId = (sbyte)FieldSide.Right });
			Assert.True(RunUntil(() => NetworkManager.RemoteTeamWasSelected));
			// The keeper's save roll reaches the other client as rolled.
			Branevia.SuperstarSoccer.Signals.Gameplay.OnGKChanceRoll.Dispatch(FieldSide.Left, 0.7f);
			Assert.True(RunUntil(() => rival.Got(EventCodes.GKChanceRoll)));
			Assert.Equal(0.7f, (float)rival.Read<GKChanceRollEvent>(EventCodes.GKChanceRoll).ChanceRoll);

			Assert.Equal(2, NetworkManager.ClientsReady);
			Assert.Equal(1, NetworkManager.ClientsMatchEnded);
			Assert.InRange(NetworkManager.MatchTimestamp, 2000, 2500);

			// Rating matchmaking for the next match counts the match ends anew.
			NetworkManager.CreateOrJoinRoomBasedOnRating(1.0);
			Assert.Equal(0, NetworkManager.ClientsMatchEnded);
		}

		[Fact]
		public void OnlineCasualMatchmakingMeetsTheOtherPlayerInTheRoomTheBackendNames()
		{
			PhotonRival rival = MatchmakeCasualWithRival();
			UpdatePlayerInfoEvent host = rival.Read<UpdatePlayerInfoEvent>(EventCodes.UpdatePlayerInfo);
			Assert.Equal((sbyte)FieldSide.Left, host.TeamId);
			Assert.Equal(ProfileFacade.GetPlayerName(), host.PlayerName);
			Assert.Equal(Matchmaker.GameClientVersion, host.GameClientVersion);
			Assert.False(Matchmaker.MatchIsReady);

			rival.Send(EventCodes.UpdatePlayerInfo, new UpdatePlayerInfoEvent { TeamId = (sbyte)FieldSide.Right, PlayerName = "Marceline", PlayerRating = 1234.5, GameClientVersion = Matchmaker.GameClientVersion });
			Assert.True(RunUntil(() => Matchmaker.MatchIsReady));

			Assert.True(NetworkManager.IsHost);
			Assert.Equal(FieldSide.Left, NetworkManager.LocalTeam);
			Assert.Equal("Marceline", GameFlowFacade.GetMatchInfo().GetPlayer(FieldSide.Right).Name);
			Assert.Equal(1234.5, GameFlowFacade.GetMatchInfo().GetPlayer(FieldSide.Right).Rating);
			Assert.Equal((sbyte)GameFlowFacade.SelectedStadium, rival.Read<UpdateMatchInfoStadiumEvent>(EventCodes.UpdateMatchInfoStadium).StadiumId);
		}

		[Fact]
		public void LanFriendFindsTheRoomByBroadcastJoinsItAndExchangesTheMatchInfo()
		{
			LanRival rival = new LanRival();
			rival.Advertise("lan-room", "Finn");
			Matchmaker.Matchmake(Matchmaker.MatchmakingType.LANFriend);
			List<RoomInfo> rooms = new List<RoomInfo>();
			Assert.True(RunUntil(() => NetworkManager.GetOpenRooms(rooms) && rooms.Count > 0));
			RoomInfo room = Assert.Single(rooms);
			Assert.Equal("lan-room", room.Name);
			Assert.Equal("Finn", room.FriendName);

			Matchmaker.SetRoomToJoin(room);
			Assert.True(RunUntil(() => Matchmaker.MatchIsReady && rival.Got(EventCodes.UpdateMatchInfoTeam)));
			Assert.False(NetworkManager.IsHost);
			Assert.Equal(FieldSide.Right, NetworkManager.LocalTeam);
			Assert.True(rival.Got(EventCodes.UpdateMatchInfoRequest));
			Assert.Equal(ProfileFacade.GetPlayerName(), rival.Read<UpdatePlayerInfoEvent>(EventCodes.UpdatePlayerInfo).PlayerName);
			Assert.Equal((sbyte)FieldSide.Right, rival.Read<UpdateMatchInfoTeamEvent>(EventCodes.UpdateMatchInfoTeam).TeamId);

			// The host answers the request with its stadium and player.
			rival.Send(EventCodes.UpdateMatchInfoStadium, new UpdateMatchInfoStadiumEvent { StadiumId = (sbyte)StadiumModel.Clarence });
			rival.Send(EventCodes.UpdatePlayerInfo, new UpdatePlayerInfoEvent { TeamId = (sbyte)FieldSide.Left, PlayerName = "Finn", GameClientVersion = Matchmaker.GameClientVersion });
			Assert.True(RunUntil(() => GameFlowFacade.SelectedStadium == StadiumModel.Clarence && GameFlowFacade.GetMatchInfo().GetPlayer(FieldSide.Left).Name == "Finn"));
		}

		[Fact]
		public void LanJoinToAHostThatDoesNotAnswerGoesBackToTheLobbyAndJoinsOnceItListens()
		{
			// The room is advertised, but nothing listens on the game port yet.
			new LanRival(48990).Advertise("lan-room", "Finn");
			Matchmaker.Matchmake(Matchmaker.MatchmakingType.LANFriend);
			List<RoomInfo> rooms = new List<RoomInfo>();
			Assert.True(RunUntil(() => NetworkManager.GetOpenRooms(rooms) && rooms.Count > 0));
			List<States> states = new List<States>();
			Action<States> onState = states.Add;
			NetSignals.OnConnectionStateChanged.AddListener(onState);
			try
			{
				Matchmaker.SetRoomToJoin(rooms[0]);
				Assert.True(RunUntil(() => states.SkipWhile(s => s != States.JoiningGame).Contains(States.InLobby)));
			}
			finally
			{
				NetSignals.OnConnectionStateChanged.RemoveListener(onState);
			}

			LanRival rival = new LanRival();
			Assert.True(RunUntil(() => Matchmaker.MatchIsReady && rival.Got(EventCodes.UpdateMatchInfoRequest)));
			Assert.False(NetworkManager.IsHost);
		}

		[Fact]
		public void ManagerConnectsToTheBestRegionTheCloudAcceptsAndDisconnectsOnce()
		{
			ProfileFacade.SetPingForMultiplayerRegion("eu", 40);
			ProfileFacade.SetPingForMultiplayerRegion("us", 120);
			ProfileFacade.SetPingForMultiplayerRegion("xx", 10);
			// Disconnecting while still connecting to the best region blames no region and tries no other.
			NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet);
			NetworkManager.Disconnect();
			EngineLoop.Run(2);
			Assert.Equal(States.Disconnected, NetworkManager.ConnectionState);
			Assert.Equal(new[] { "xx", "eu", "us" }, ProfileFacade.GetBestMultiplayerRegions());

			int disconnects = 0;
			Action onDisconnect = () => disconnects++;
			NetSignals.OnNetworkDisconnect.AddListener(onDisconnect);
			try
			{
				NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet);
				Assert.Equal(States.Connecting, NetworkManager.ConnectionState);
				Assert.True(RunUntil(() => NetworkManager.ConnectionState == States.InLobby && NetworkManager.CurrentRegion == "eu"));
				Assert.Equal(new[] { "eu", "us" }, ProfileFacade.GetBestMultiplayerRegions());

				NetworkManager.Disconnect();
				NetworkManager.Disconnect();
				EngineLoop.Run(2);
				Assert.Equal(States.Disconnected, NetworkManager.ConnectionState);
				Assert.False(NetworkManager.IsConnected);
				Assert.Equal(1, disconnects);
			}
			finally
			{
				NetSignals.OnNetworkDisconnect.RemoveListener(onDisconnect);
			}

			// As matchmaking does when a region gives no match: the next region after the best.
			NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet, p_regionOffset: 1);
			Assert.True(RunUntil(() => NetworkManager.ConnectionState == States.InLobby && NetworkManager.CurrentRegion == "us"));
		}

		[Fact]
		public void PositionsAtAndBeyondTheEdgeOfTheBoundsReadBackAtThatEdge()
		{
			PlayerStateSync sync = StateSync();
			Vector3 min = sync.MinPositionReference;
			Vector3 max = sync.MaxPositionReference;
			byte[] data = new byte[12];
			PlayerState sent = PlayerStateSync.AllocateState();
			PlayerState got = PlayerStateSync.AllocateState();
			sent.LookDirection = Vector3.right;
			foreach (Vector3[] at in new[] { new[] { max, new Vector3(38.5f, 0f, 22f) }, new[] { new Vector3(50f, 3f, -30f), new Vector3(38.5f, 0f, -22f) }, new[] { min, min } })
			{
				sent.Position = at[0];
				sent.Serialize(data);
				got.Deserialize(data);
				Assert.True(Vector3.Distance(at[1], got.Position) < 0.05f, at[0] + " read back as " + got.Position);
			}

			// The ball as PlayerStateSync packs it, in 14, 8 and 10 bits: a ball at the top of the heights stays up there.
			Vector3 ball;
			BytePacker.PackPoint(data, 0, new Vector3(-10f, 12f, 5f), min, max, 14, 8, 10, true);
			BytePacker.UnpackPoint(data, 0, out ball, min, max, 14, 8, 10);
			Assert.True(Vector3.Distance(new Vector3(-10f, 10f, 5f), ball) < 0.05f, "ball read back as " + ball);
			// Its velocity, falling straight down, reads back straight down.
			BytePacker.PackVector3(data, 0, new Vector3(0f, -9f, 0f), Vector3.zero, Vector3.one * 30f);
			BytePacker.UnpackVector3(data, 0, out ball, Vector3.zero, Vector3.one * 30f);
			Assert.True(Vector3.Distance(new Vector3(0f, -9f, 0f), ball) < 0.1f, "velocity read back as " + ball);
		}

		[Fact]
		public void LostConnectionInAMatchRejoinsTheSameRoom()
		{
			PhotonRival rival = InRoomWithRival();
			GameFlowFacade.OnGameStartLoading.Dispatch();
			List<States> states = new List<States>();
			Action<States> onState = states.Add;
			NetSignals.OnConnectionStateChanged.AddListener(onState);
			try
			{
				NetworkManager.Peer.GetComponent<PhotonNetworkPeer>().TestDisconnect = true;
				Assert.True(RunUntil(() => states.Contains(States.Reconnecting) && NetworkManager.IsInGame && NetworkManager.ClientsInRoom == 2));
			}
			finally
			{
				NetSignals.OnConnectionStateChanged.RemoveListener(onState);
			}
			Assert.Equal("room-x", NetworkManager.CurrentRoomName);
			Assert.DoesNotContain(States.InLobby, states.SkipWhile(s => s != States.Reconnecting));
			rival.Send(EventCodes.TeamSelectionFinished, new TeamSelectionFinishedEvent());
			Assert.True(RunUntil(() => NetworkManager.RemoteTeamWasSelected));
		}

		[Fact]
		public void LanHostAdvertisesItsRoomAndSendsWhatItKeptWhenTheFriendConnects()
		{
			Matchmaker.Matchmake(Matchmaker.MatchmakingType.LANFriend);
			Assert.True(RunUntil(() => NetworkManager.ConnectionState == States.InLobby));
			Matchmaker.CreateRoomForJoining();
			Assert.True(RunUntil(() => NetworkManager.IsInGame));
			EngineLoop.Frame();

			LanRival rival = new LanRival(48989);
			Assert.Equal(new[] { "Branevia.SS2016!UNetNetworkPeer", NetworkManager.CurrentRoomName, "Unknown Player" }, rival.ListenAndConnect().Split(':'));
			Assert.Equal(1, NetworkManager.ClientsInRoom);
			Assert.True(RunUntil(() => Matchmaker.MatchIsReady && rival.Got(EventCodes.UpdateMatchInfoTeam)));
			Assert.True(NetworkManager.IsHost);
			Assert.Equal(2, NetworkManager.ClientsInRoom);
			// Sent before the friend came, kept, and sent on connecting.
			Assert.Equal((sbyte)GameFlowFacade.SelectedStadium, rival.Read<UpdateMatchInfoStadiumEvent>(EventCodes.UpdateMatchInfoStadium).StadiumId);
			Assert.Equal((sbyte)FieldSide.Left, rival.Read<UpdatePlayerInfoEvent>(EventCodes.UpdatePlayerInfo).TeamId);
			// A full room is no longer advertised.
			Assert.False(NetworkTransport.IsBroadcastDiscoveryRunning());
		}

		[Fact]
		public void CasualOpponentOnAnotherClientVersionOrLeavingBeforeTheMatchLoadsIsDroppedAndMatchmakingStartsOver()
		{
			PhotonRival rival = MatchmakeCasualWithRival();
			string first = NetworkManager.CurrentRoomName;
			rival.Send(EventCodes.UpdatePlayerInfo, new UpdatePlayerInfoEvent { TeamId = (sbyte)FieldSide.Right, GameClientVersion = Matchmaker.GameClientVersion - 1 });
			Assert.True(RunUntil(() => rival.Client.CurrentRoom.PlayerCount == 1));
			Assert.False(Matchmaker.MatchIsReady);

			rival.Client.OpLeaveRoom();
			string second = RivalMatchmakes();
			Assert.NotEqual(first, second);
			rival.Send(EventCodes.UpdatePlayerInfo, new UpdatePlayerInfoEvent { TeamId = (sbyte)FieldSide.Right, GameClientVersion = Matchmaker.GameClientVersion });
			Assert.True(RunUntil(() => Matchmaker.MatchIsReady));
			rival.Client.OpLeaveRoom();
			Assert.NotEqual(second, RivalMatchmakes());
			Assert.False(Matchmaker.MatchIsReady);
		}

		[Fact]
		public void GuestMatchClockFollowsTheRemainingTimeTheHostPacksIntoItsStateUpdates()
		{
			PhotonRival rival = InRoomWithRival(gameHosts: false);
			Assert.False(NetworkManager.IsHost);

			// The host's update: the timestamp (offset by 2^20, 21 bits) with the match-time flag, then 300 s left of 0..630.
			byte[] update = new byte[6];
			update.PackInt(0, (1u << 28) | (uint)((NetworkManager.MatchTimestamp + (1 << 20)) & 0x1FFFFF));
			update.PackFloat(4, 300f, 0f, 630f);
			rival.Client.OpRaiseEvent(EventCodes.PlayerStateUpdate, update, false, RaiseEventOptions.Default);
			// Half a second later the guest's clock shows the host's time run on by that half second, and keeps running.
			EngineLoop.Run(30);
			Assert.InRange(MatchController.RemainingTime, 299.4f, 299.6f);
			Assert.InRange(NetworkManager.LastPacketDelay, 0, 100);
			EngineLoop.Run(60);
			Assert.InRange(MatchController.RemainingTime, 298.4f, 298.6f);
		}
	}
}
