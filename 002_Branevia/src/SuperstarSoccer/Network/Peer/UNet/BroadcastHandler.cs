/*
 * Finds and advertises LAN rooms with UNet broadcast discovery. Initialize opens a listening host
 * on BroadcastPort with the broadcast credentials. CreateRoom replaces that host with a sending
 * one and broadcasts a "preamble:room:user" message every BroadcastPeriod milliseconds. While in
 * the lobby, Update drains received broadcasts into m_currentRooms, resets a room's age on each
 * message, and removes rooms not heard from within ListRoomTimeout seconds; broadcasting stops
 * once a room holds two clients.
 */
using UnityEngine;
using UnityEngine.Networking;
using Branevia.SuperstarSoccer.Network.Util;
using System.Collections.Generic;
using System;

namespace Branevia.SuperstarSoccer.Network.Peer.UNet {

	internal class BroadcastHandler : MonoBehaviour {

		/// <summary>
		/// Size of the receive buffer in bytes, also used as the maximum length of an outgoing
		/// message.
		/// </summary>
		const int m_kMaxBroadcastMsgSize = 1024;

		public string BroadcastMessagePreamble = "Branevia.SS2016!UNetNetworkPeer";

		/// <summary>
		/// Seconds a listed room may go without a new broadcast before Update removes it.
		/// </summary>
		public float ListRoomTimeout = 10f;

		/// <summary>
		/// Sender and listener must use the same port, key, version and subversion, or no
		/// broadcasts are exchanged.
		/// </summary>
		public int BroadcastPort = 48987;
		public int BroadcastPeriod = 400;
		public int BroadcastKey = 175392409;
		public int BroadcastVersion = 1;
		public int BroadcastSubVersion = 1;

		/// <summary>
		/// -1 means that no host is open.
		/// </summary>
		public int BroadcastHostId { get; private set; }

		private byte[] m_msgOutBuffer = null;
		private byte[] m_msgInBuffer = null;

		private List<RoomInfo> m_currentRooms = new List<RoomInfo>();

		/// <summary>
		/// Linear search; returns the first room with that name, or null.
		/// </summary>
		public RoomInfo FindRoom(string p_name) {
			for (int i = 0; i < m_currentRooms.Count; i++) {
				if (m_currentRooms[i].Name == p_name) {
					return m_currentRooms[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Appends without clearing p_result.
		/// </summary>
		public void GetRooms(List<RoomInfo> p_result) {
			p_result.AddRange(m_currentRooms);
		}

		public void CreateRoom(string p_name, string p_username) {
			// The listening host from Initialize is removed first; the sending host gets no fixed
			// port and one connection.
			if (BroadcastHostId != -1) {
				NetworkTransport.RemoveHost(BroadcastHostId);
			}

			var connectionConfig = new ConnectionConfig();
			connectionConfig.AddChannel(QosType.Unreliable);
			var topology = new HostTopology(connectionConfig, 1);
			BroadcastHostId = NetworkTransport.AddHost(topology);

			if (BroadcastHostId == -1) {
				Debug.LogError("[BroadcastHandler::CreateRoom] Failed to create server broadcast host");
				return;
			}

			StartBroadcast(p_name, p_username);
		}

		public bool Initialize() {
			// Reset first, so a failure below leaves -1 and not an old host id.
			BroadcastHostId = -1;
			m_msgInBuffer = new byte[m_kMaxBroadcastMsgSize];

			var connectionConfig = new ConnectionConfig();
			connectionConfig.AddChannel(QosType.Unreliable);
			var topology = new HostTopology(connectionConfig, 1);
			BroadcastHostId = NetworkTransport.AddHost(topology, BroadcastPort);

			if (BroadcastHostId == -1) {
				Debug.LogErrorFormat("[BroadcastHandler::Initialize] Failed to create client broadcast host (port {0} may be in use)", BroadcastPort);
				return false;
			}

			byte err;
			NetworkTransport.SetBroadcastCredentials(BroadcastHostId, BroadcastKey, BroadcastVersion, BroadcastSubVersion, out err);

			if ((NetworkError)err != NetworkError.Ok) {
				Debug.LogErrorFormat("[BroadcastHandler::Initialize] SetBroadcastCredentials error: {0}", err);
				return false;
			}

			// Starts with an empty room list for each new listening session.
			m_currentRooms.Clear();

			return true;
		}

		public void Disconnect() {
			if (NetworkTransport.IsStarted) {
				if (NetworkTransport.IsBroadcastDiscoveryRunning()) {
					NetworkTransport.StopBroadcastDiscovery();
				}

				// Removing the host resets the id, so Update stops polling it.
				if (BroadcastHostId != -1) {
					NetworkTransport.RemoveHost(BroadcastHostId);
					BroadcastHostId = -1;
				}
			}
		}

		private void StartBroadcast(string p_roomName, string p_username) {
			// Receivers split on ':' and accept exactly three parts, so a room or user name
			// containing ':' is never listed.
			var msg = BroadcastMessagePreamble + ":" + p_roomName + ":" + p_username;

			if (msg.Length >= m_kMaxBroadcastMsgSize) {
				Debug.LogError("[BroadcastHandler::StartBroadcast] Data too large. Max is " + m_kMaxBroadcastMsgSize);
				return;
			}

			m_msgOutBuffer = UNetUtils.GetBytes(msg);

			byte err;
			if (!NetworkTransport.StartBroadcastDiscovery(BroadcastHostId, BroadcastPort, BroadcastKey, BroadcastVersion, BroadcastSubVersion, m_msgOutBuffer, m_msgOutBuffer.Length, BroadcastPeriod, out err)) {
				Debug.LogError("[BroadcastHandler::StartBroadcast] StartBroadcastDiscovery failed error: " + err);
				return;
			}
		}

		private void StopBroadcast() {
			// Resetting the id afterwards means a second call only logs a warning.
			if (BroadcastHostId == -1) {
				Debug.LogWarning("[BroadcastHandler::StopBroadcast] Broadcast host not initialized");
				return;
			}

			NetworkTransport.StopBroadcastDiscovery();
			NetworkTransport.RemoveHost(BroadcastHostId);

			BroadcastHostId = -1;
		}

		private void OnReceivedBroadcast(string fromAddress, int fromPort, string data) {
			var split = data.Split(':');

			// Only messages with this game's preamble are accepted. A new room keeps the sender's
			// address as its host, and every matching message resets the room's age to 0.
			if (split.Length == 3 && split[0] == BroadcastMessagePreamble) {
				var hostAddress = fromAddress;
				var name = split[1];
				var username = split[2];
				var room = FindRoom(name);

				if (room == null) {
					room = new RoomInfo();
					room.Name = name;
					room.FriendName = username;

					var data2 = new UNetRoomInfo();
					data2.HostAddress = hostAddress;

					room.CustomData = data2;

					m_currentRooms.Add(room);
				}

				var data3 = room.GetData<UNetRoomInfo>();
				data3.TimeSinceBroadcast = 0;
			}
		}

		private void Update() {
			// Rooms are aged, received and expired only while a broadcast host is open and the
			// state is InLobby.
			if (BroadcastHostId != -1 && NetworkManager.ConnectionState == NetworkManager.ConnectionStates.InLobby) {
				for (int i = 0; i < m_currentRooms.Count; i++) {
					m_currentRooms[i].GetData<UNetRoomInfo>().TimeSinceBroadcast += Time.deltaTime;
				}

				int connectionId = 0;
				int channelId = 0;
				int receivedSize = 0;
				byte error = 0;
				var networkEvent = NetworkEventType.Nothing;

				// Loops until the queue is empty, because retries by senders can leave several
				// broadcasts waiting per frame.
				do {
					networkEvent = NetworkTransport.ReceiveFromHost(BroadcastHostId, out connectionId, out channelId, m_msgInBuffer, m_kMaxBroadcastMsgSize, out receivedSize, out error);

					// We have received a broadcast message!
					// Continue to receive broadcast messages until the queue is empty
					// There may be multiple messages, due to retries by the sender
					if (networkEvent == NetworkEventType.BroadcastEvent) {
						// NOTE: Do not make assumptions about the value of `receivedSize` here
						// There may be more than one broadcast message in the queue
						NetworkTransport.GetBroadcastConnectionMessage(BroadcastHostId, m_msgInBuffer, m_kMaxBroadcastMsgSize, out receivedSize, out error);

						string address;
						int port;
						NetworkTransport.GetBroadcastConnectionInfo(BroadcastHostId, out address, out port, out error);

						// The byte count divided by sizeof(char) (2) is the number of characters
						// kept, e.g. 60 bytes keep 30, which cuts off leftover content from an
						// earlier, longer message in the buffer.
						OnReceivedBroadcast(address, port, UNetUtils.GetString(m_msgInBuffer).Substring(0, Mathf.Min(receivedSize, m_kMaxBroadcastMsgSize) / sizeof(char)));
					}
				} while (networkEvent != NetworkEventType.Nothing);

				for (int i = 0; i < m_currentRooms.Count; i++) {
					if (m_currentRooms[i].GetData<UNetRoomInfo>().TimeSinceBroadcast > ListRoomTimeout) {
						m_currentRooms.RemoveAt(i);
						// Stepping back checks the element that has moved into index i.
						i--;
					}
				}
			}

			// Runs outside the lobby too: once the room holds two clients, the host stops
			// advertising it.
			if (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.Disconnected && NetworkTransport.IsBroadcastDiscoveryRunning() && NetworkManager.ClientsInRoom == 2) {
				StopBroadcast();
			}
		}
	}
}
