/*
 * Two-player transport built on Unity's low-level NetworkTransport. BroadcastHandler announces and
 * finds rooms. Gameplay runs over one host socket with a single connection and two channels,
 * reliable sequenced and unreliable sequenced. Each message is one event-code byte followed by its
 * payload in a pooled buffer. The host opens its socket on GameplayPortServer. A client opens its
 * own socket on GameplayPortClient and connects to the host's address on GameplayPortServer.
 * NetworkService must be pumped so that connects, data and drops are handled. Events sent with
 * caching are resent reliably on every new connection. After a drop, CheckReconnect recreates the
 * room or rejoins it.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;

using Branevia.Uilities;
using Branevia.Utilities;
using Branevia.SuperstarSoccer.Profile;

namespace Branevia.SuperstarSoccer.Network.Peer.UNet {
  internal class UNetNetworkPeer : NetworkPeer {
    public int GameplayPortServer = 48988;
    public int GameplayPortClient = 48989;
    /// <summary>
    /// -1 means no socket or connection. NetworkService, SendEventRaw and DisconnectGameplaySocket
    /// all check for that value.
    /// </summary>
    public int GameplayHostId { get; private set; }
    public int GameplayConnectionId { get; private set; }
    public int ReliableChannelId { get; private set; }
    public int UnreliableChannelId { get; private set; }

    [Header("Testing")]
    public bool TestDisconnect = false;

    public override int LocalClientId {
      // Host is 0 and client is 1. Incoming events are tagged with the other side's id.
      get { return NetworkManager.IsHost ? 0 : 1; }
    }

    public override bool IsMasterClient {
      get { return NetworkManager.IsHost; }
    }

    public override int ServerTime {
      get { return m_clock.ServerTime; }
    }
 
    public override int ClientsInRoom {
      get { return m_clientsInRoom; }
    }

    private UNetRoomInfo m_gameRoomInfo;
    /// <summary>
    /// Framed buffers owned by this list until SendCachedEvents sends them and returns them to the
    /// pool.
    /// </summary>
    private List<byte[]> m_cachedEvents = new List<byte[]>();
    /// <summary>
    /// Every receive is copied into this 2048-byte buffer, so larger messages do not fit.
    /// </summary>
    private byte[] m_recBuffer = new byte[2048];
    private bool m_gameStarted = false;
    private string m_gameRoomName;
    private NetworkClock m_clock;
    private BroadcastHandler m_broadcastHandler;
    private int m_clientsInRoom;

    private void Awake() {
      this.GameplayHostId = -1;
      this.GameplayConnectionId = -1;
      this.ReliableChannelId = -1;
      this.UnreliableChannelId = -1;

      m_clock = base.gameObject.AddComponent<NetworkClock>();
      m_clock.Peer = this;

      m_broadcastHandler = base.gameObject.AddComponent<BroadcastHandler>();
    }

    private void Update() {
      // One-shot inspector toggle: it clears itself, drops the gameplay socket and enters
      // Reconnecting as if the link had been lost.
      if ( TestDisconnect ) {
        TestDisconnect = false;
        DisconnectGameplaySocket();
        NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Reconnecting;
      }
    }

    public override void Initialize(int p_regionIndex) {
      // The region index is ignored.
      Initialize(null);
    }

    public override void Initialize(string p_region) {
      if ( !NetworkTransport.IsStarted ) {
        // Guarded so that calling it again after an earlier Initialize does not start the
        // transport twice. Disconnect shuts the transport down, so the next Initialize starts it
        // again.
        NetworkTransport.Init();
      }

      m_cachedEvents.Clear();
      m_clientsInRoom = 0;

      if ( !m_broadcastHandler.Initialize() ) {
        Disconnect();
        return;
      }

      // The state passes through Connecting before settling in InLobby, because discovery needs no
      // server round trip.
      NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Connecting;
      NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InLobby;
    }

    private void DisconnectGameplaySocket() {
      if ( GameplayHostId != -1 ) {
        if ( GameplayConnectionId != -1 ) {
          byte err;
          // The connection is closed before its host is removed, and both ids drop back to -1.
          NetworkTransport.Disconnect(GameplayHostId, GameplayConnectionId, out err);
          GameplayConnectionId = -1;
        }
        NetworkTransport.RemoveHost(GameplayHostId);
        GameplayHostId = -1;
      }
    }

    public override void Disconnect() {
      m_broadcastHandler.Disconnect();
      DisconnectGameplaySocket();

      NetworkTransport.Shutdown();

      NetworkManager.ConnectionState = NetworkManager.ConnectionStates.Disconnected;
    }

    public override void CheckReconnect() {
      if ( NetworkManager.ConnectionState == NetworkManager.ConnectionStates.Reconnecting ) {
        // m_gameStarted is set by the first ConnectEvent. Before that, a drop just returns to the
        // lobby.
        if ( m_gameStarted ) {
          if ( IsMasterClient ) {
            // The host re-announces under the same name; the client reconnects to the stored host
            // address.
            CreateRoom(m_gameRoomName, 2);
          } else {
            JoinRoom(m_gameRoomInfo);
          }
        } else {
          NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InLobby;
        }
      }
    }

    public override void NetworkService() {
      if ( GameplayHostId != -1 ) {
        bool foundAnyEvents = true;
        int recConnectionId;
        int channelId;
        int dataSize;
        byte error;

        // The host id check stops the loop when a client's DisconnectEvent tears down the socket
        // partway through draining.
        while ( foundAnyEvents && GameplayHostId >= 0 ) {
          NetworkEventType recData = NetworkTransport.ReceiveFromHost(
            GameplayHostId, out recConnectionId, out channelId, m_recBuffer, m_recBuffer.Length, out dataSize, out error);
          switch ( recData ) {
            case NetworkEventType.Nothing:
              foundAnyEvents = false;
              break;

            case NetworkEventType.ConnectEvent:
              m_gameStarted = true;
              // The host takes whatever connection arrives as its single peer. A client only
              // counts the connect that matches the id returned by its own Connect call.
              if ( NetworkManager.IsHost ) {
                NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InGame;
                GameplayConnectionId = recConnectionId;

                m_clientsInRoom++;
                SendCachedEvents();
              } else if ( recConnectionId == GameplayConnectionId ) {
                NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InGame;

                m_clientsInRoom++;
                SendCachedEvents();
              }
              break;

            case NetworkEventType.DataEvent:
              byte eventCode;
              byte[] eventData;

              ReadEventBuffer(m_recBuffer, dataSize, out eventCode, out eventData);

              switch ( eventCode ) {
                case NetworkClock.TimestampPacketId:
                  // Clock packets are consumed here and never reach NetworkManager.
                  m_clock.HandleTimestampPacket(eventData);
                  break;

                default:
                  bool masterClient = NetworkManager.IsHost;
                  NetworkManager.ReceiveEvent(eventCode, eventData, masterClient ? 1 : 0);
                  break;
              }

              if ( eventData != null ) {
                // The payload goes back to the pool straight after dispatch, so receivers must
                // copy anything they need to keep.
                ArrayPool<byte>.FreeBuffer(eventData);
              }

              break;

            case NetworkEventType.DisconnectEvent:
              // A client losing its own connection is not logged, because it is handled below as a
              // reconnect.
              if ( NetworkManager.IsHost || recConnectionId != GameplayConnectionId ) {
                Debug.Log("[UNetNetworkPeer] Connection lost!");
              }

              if ( m_clientsInRoom >= 2 ) {
                m_clientsInRoom = 1;
              }

              // A client tears down its socket, to rejoin a started game or return to the lobby;
              // the host keeps listening for a new connection.
              if ( !IsMasterClient ) {
                DisconnectGameplaySocket();

                NetworkManager.ConnectionState = m_gameStarted
                  ? NetworkManager.ConnectionStates.Reconnecting
                  : NetworkManager.ConnectionStates.InLobby;
              }

              break;
          }
        }
      }
    }

    private byte[] WriteEventBuffer(byte p_eventCode, byte[] p_data) {
      int bufferSize = 1 + ((p_data != null) ? p_data.Length : 0);
      // Frame layout: byte 0 is the code, then the payload. For example, code 250 with 4 bytes
      // gives a 5-byte frame.
      var result = ArrayPool<byte>.GetBuffer(bufferSize);

      result[0] = p_eventCode;
      if ( p_data != null ) {
        Array.Copy(p_data, 0, result, 1, p_data.Length);
      }

      return result;
    }

    private void ReadEventBuffer(byte[] p_rawData, int p_dataSize, out byte p_eventCode, out byte[] p_eventData) {
      p_eventCode = p_rawData[0];
      // A 1-byte frame carries only a code, so the payload is null and the caller has nothing to
      // free.
      if ( p_dataSize > 1 ) {
        p_eventData = ArrayPool<byte>.GetBuffer(p_dataSize - 1);
        Array.Copy(p_rawData, 1, p_eventData, 0, p_dataSize - 1);
      } else {
        p_eventData = null;
      }
    }

    public override void SendEventRaw(byte p_eventType, byte[] p_data = null, bool p_cache = false, bool p_reliable = true) {
        var buffer = WriteEventBuffer(p_eventType, p_data);

        // Always send to other guy
        if ( GameplayHostId != -1 && GameplayConnectionId != -1 ) {
          byte error;
          int channelId = p_reliable ? ReliableChannelId : UnreliableChannelId;

          NetworkTransport.Send(
            GameplayHostId,
            GameplayConnectionId,
            channelId,
            buffer, buffer.Length,
            out error);
        }

        if ( p_cache ) {
          // A cached buffer is kept even if it was already sent, so later connects after a
          // reconnect receive it too.
          m_cachedEvents.Add(buffer);
        } else {
          ArrayPool<byte>.FreeBuffer(buffer);
        }
    }

    private void SendCachedEvents() {
      if ( GameplayConnectionId != -1 && m_cachedEvents.Count > 0 ) {
        byte error;
        for ( int i = 0; i < m_cachedEvents.Count; i++ ) {
          NetworkTransport.Send(
            GameplayHostId,
            GameplayConnectionId,
            ReliableChannelId,
            m_cachedEvents[i], m_cachedEvents[i].Length, out error);
          ArrayPool<byte>.FreeBuffer(m_cachedEvents[i]);
        }
        m_cachedEvents.Clear();
      }
    }
    
    public override bool GetOpenRooms(List<RoomInfo> p_result) {
      // Room lists are only available in the lobby, and the caller is told false otherwise.
      if ( NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby ) {
        return false;
      }
      m_broadcastHandler.GetRooms(p_result);

      return true;
    }

    public override void CreateRoom(string p_name, byte p_maxPlayers) {
      // Reconnecting is allowed so that CheckReconnect can recreate the host's room.
      if (( NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby ) &&
          ( NetworkManager.ConnectionState != NetworkManager.ConnectionStates.Reconnecting )) {
        Debug.LogWarning("[UNetNetworkPeer::CreateRoom] Is not in lobby. Cannot create room.");
        return;
      }

      string hostName = "Unknown Player";
      if ( ProfileFacade.HasOnlineAccount() ) {
        hostName = ProfileFacade.GetPlayerName(p_localized: true);
      }

      m_broadcastHandler.CreateRoom(p_name, hostName);

      // The socket is opened on a later tick, while the state becomes InGame immediately.
      CoroutineTools.InvokeLater(null, () => {
        InitGameplaySocket(GameplayPortServer);
      });

      NetworkManager.ConnectionState = NetworkManager.ConnectionStates.InGame;
      m_clientsInRoom = 1;
      m_gameRoomName = p_name;
    }

    public override void JoinRoom(string p_name) {
      RoomInfo roomInfo = m_broadcastHandler.FindRoom(p_name);
      if ( roomInfo == null ) {
        Debug.LogError("[UnetNetworkPeer::JoinRoom] Room " + p_name + " was not found!");
        return;
      }

      UNetRoomInfo unetRoomInfo = roomInfo.GetData<UNetRoomInfo>();
      JoinRoom(unetRoomInfo);
      m_gameRoomName = p_name;
    }

    private void JoinRoom(UNetRoomInfo p_roomInfo) {
      m_gameRoomInfo = p_roomInfo;
      NetworkManager.ConnectionState = NetworkManager.ConnectionStates.JoiningGame;
      InitGameplaySocket(GameplayPortClient);

      m_clientsInRoom = 1;
      byte error;
      // The client waits in JoiningGame until NetworkService sees the matching ConnectEvent.
      GameplayConnectionId = NetworkTransport.Connect(GameplayHostId, p_roomInfo.HostAddress, GameplayPortServer, 0, out error);
    }

    private void InitGameplaySocket(int p_port) {
      ConnectionConfig config = new ConnectionConfig();

      // Channel ids follow the order channels are added. Both peers build the same config, so
      // their ids match.
      ReliableChannelId = config.AddChannel(QosType.ReliableSequenced);
      UnreliableChannelId = config.AddChannel(QosType.UnreliableSequenced);

      // One connection per host fits the one-host, one-client game.
      var topology = new HostTopology(config, maxDefaultConnections: 1);
      GameplayHostId = NetworkTransport.AddHost(topology, p_port);

      Debug.Log("InitGameplaySocket receiving on port " + p_port);
    }

    private void OnDestroy() {
      Disconnect();
    }

    private void OnApplicationQuit() {
      Disconnect();
    }

  }

}
