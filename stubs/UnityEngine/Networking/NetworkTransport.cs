// Stand-in for the Unity engine (UnityEngine): NetworkTransport, the low-level network transport (UnityEngine.Networking) inside this process only: hosts added here connect by port, exchange queued messages and hear broadcasts; nothing leaves this machine.
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace UnityEngine.Networking
{
	public static class NetworkTransport
	{
		private const string LocalAddress = "127.0.0.1";
		// Hosts added without a port get the first free one from here.
		private const int FirstFreePort = 50000;

		private class NetEvent
		{
			public NetworkEventType type;
			public int connectionId;
			public int channelId;
			public byte[] data;
			public NetworkError error;
			public int fromPort;
		}

		private class Host
		{
			public int port;
			public HostTopology topology;
			public readonly Queue<NetEvent> events = new Queue<NetEvent>();
			public readonly Dictionary<int, Connection> connections = new Dictionary<int, Connection>();
			public int nextConnectionId = 1;
			public bool hearsBroadcasts;
			public int key;
			public int version;
			public int subVersion;
			public NetEvent lastBroadcast;
		}

		private class Connection
		{
			public Host host;
			public int id;
			public Connection other;
		}

		private class Broadcast
		{
			public Host host;
			public int port;
			public int key;
			public int version;
			public int subVersion;
			public byte[] message;
			public int period;
			public long next;
		}

		private static readonly Stopwatch s_Clock = Stopwatch.StartNew();
		private static readonly SortedDictionary<int, Host> s_Hosts = new SortedDictionary<int, Host>();
		private static Broadcast s_Broadcast;

		public static bool IsStarted { get; private set; }

		public static void Init()
		{
			IsStarted = true;
		}

		public static void Shutdown()
		{
			s_Hosts.Clear();
			s_Broadcast = null;
			IsStarted = false;
		}

		public static int GetNetworkTimestamp()
		{
			return (int)s_Clock.ElapsedMilliseconds;
		}

		/// <summary>
		/// Both ends share this process's clock, so the delay is the time since the remote stamp.
		/// </summary>
		public static int GetRemoteDelayTimeMS(int hostId, int connectionId, int remoteTime, out byte error)
		{
			if (GetConnection(hostId, connectionId, out error) == null)
			{
				return 0;
			}
			return Math.Max(0, GetNetworkTimestamp() - remoteTime);
		}

		/// <summary>
		/// Opens a host on the port, or on a free one when the port is 0; -1 when a host of this
		/// process holds the port already.
		/// </summary>
		public static int AddHost(HostTopology topology, int port = 0, string ip = null)
		{
			if (port != 0 && FindHost(port) != null)
			{
				Debug.LogError("[NetworkTransport] Port " + port + " is already in use");
				return -1;
			}
			if (port == 0)
			{
				port = FirstFreePort;
				while (FindHost(port) != null)
				{
					port++;
				}
			}

			int hostId = 0;
			while (s_Hosts.ContainsKey(hostId))
			{
				hostId++;
			}
			var host = new Host();
			host.port = port;
			host.topology = topology;
			s_Hosts[hostId] = host;
			return hostId;
		}

		public static bool RemoveHost(int hostId)
		{
			Host host;
			if (!s_Hosts.TryGetValue(hostId, out host))
			{
				return false;
			}
			foreach (var connection in new List<Connection>(host.connections.Values))
			{
				Drop(connection);
			}
			if (s_Broadcast != null && s_Broadcast.host == host)
			{
				s_Broadcast = null;
			}
			s_Hosts.Remove(hostId);
			return true;
		}

		/// <summary>
		/// Connects to the host of this process on the port, whatever the address; both ends then
		/// get a ConnectEvent. With no such host, or one that is full, the attempt times out with a
		/// DisconnectEvent.
		/// </summary>
		public static int Connect(int hostId, string address, int port, int exeptionConnectionId, out byte error)
		{
			Host host = GetHost(hostId, out error);
			if (host == null)
			{
				return 0;
			}

			var local = new Connection();
			local.host = host;
			local.id = host.nextConnectionId++;

			Host target = FindHost(port);
			if (target == null || target == host || target.connections.Count >= target.topology.MaxDefaultConnections)
			{
				Enqueue(host, NetworkEventType.DisconnectEvent, local.id, 0, null, NetworkError.Timeout);
				return local.id;
			}

			var remote = new Connection();
			remote.host = target;
			remote.id = target.nextConnectionId++;
			local.other = remote;
			remote.other = local;
			host.connections[local.id] = local;
			target.connections[remote.id] = remote;
			Enqueue(target, NetworkEventType.ConnectEvent, remote.id, 0, null, NetworkError.Ok);
			Enqueue(host, NetworkEventType.ConnectEvent, local.id, 0, null, NetworkError.Ok);
			return local.id;
		}

		public static bool Disconnect(int hostId, int connectionId, out byte error)
		{
			Connection connection = GetConnection(hostId, connectionId, out error);
			if (connection == null)
			{
				return false;
			}
			Drop(connection);
			return true;
		}

		/// <summary>
		/// Queues a copy of the first size bytes as a DataEvent at the other end of the connection.
		/// </summary>
		public static bool Send(int hostId, int connectionId, int channelId, byte[] buffer, int size, out byte error)
		{
			Connection connection = GetConnection(hostId, connectionId, out error);
			if (connection == null)
			{
				return false;
			}
			if (channelId < 0 || channelId >= connection.host.topology.DefaultConfig.ChannelCount)
			{
				error = (byte)NetworkError.WrongChannel;
				return false;
			}

			var data = new byte[size];
			Array.Copy(buffer, data, size);
			Enqueue(connection.other.host, NetworkEventType.DataEvent, connection.other.id, channelId, data, NetworkError.Ok);
			return true;
		}

		public static NetworkEventType ReceiveFromHost(int hostId, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			SendBroadcasts();
			Host host = GetHost(hostId, out error);
			if (host == null || host.events.Count == 0)
			{
				connectionId = 0;
				channelId = 0;
				receivedSize = 0;
				return NetworkEventType.Nothing;
			}
			return Deliver(host, out connectionId, out channelId, buffer, bufferSize, out receivedSize, out error);
		}

		/// <summary>
		/// Lets the host hear broadcasts sent to its port with the same key, version and subversion.
		/// </summary>
		public static void SetBroadcastCredentials(int hostId, int key, int version, int subversion, out byte error)
		{
			Host host = GetHost(hostId, out error);
			if (host != null)
			{
				host.hearsBroadcasts = true;
				host.key = key;
				host.version = version;
				host.subVersion = subversion;
			}
		}

		/// <summary>
		/// Sends the message from the host to the broadcast port every timeout milliseconds, until
		/// stopped; one broadcast runs at a time.
		/// </summary>
		public static bool StartBroadcastDiscovery(int hostId, int broadcastPort, int key, int version, int subversion, byte[] buffer, int size, int timeout, out byte error)
		{
			Host host = GetHost(hostId, out error);
			if (host == null)
			{
				return false;
			}
			if (s_Broadcast != null)
			{
				error = (byte)NetworkError.WrongOperation;
				return false;
			}

			var broadcast = new Broadcast();
			broadcast.host = host;
			broadcast.port = broadcastPort;
			broadcast.key = key;
			broadcast.version = version;
			broadcast.subVersion = subversion;
			broadcast.message = new byte[size];
			Array.Copy(buffer, broadcast.message, size);
			broadcast.period = Math.Max(1, timeout);
			broadcast.next = s_Clock.ElapsedMilliseconds;
			s_Broadcast = broadcast;
			return true;
		}

		public static void StopBroadcastDiscovery()
		{
			s_Broadcast = null;
		}

		public static bool IsBroadcastDiscoveryRunning()
		{
			return s_Broadcast != null;
		}

		/// <summary>
		/// The message of the last BroadcastEvent the host received.
		/// </summary>
		public static void GetBroadcastConnectionMessage(int hostId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			receivedSize = 0;
			Host host = GetHost(hostId, out error);
			if (host == null)
			{
				return;
			}
			if (host.lastBroadcast == null)
			{
				error = (byte)NetworkError.WrongOperation;
				return;
			}
			error = (byte)Copy(host.lastBroadcast.data, buffer, bufferSize, out receivedSize);
		}

		/// <summary>
		/// The address and port of the sender of the last BroadcastEvent the host received.
		/// </summary>
		public static void GetBroadcastConnectionInfo(int hostId, out string address, out int port, out byte error)
		{
			address = null;
			port = 0;
			Host host = GetHost(hostId, out error);
			if (host == null)
			{
				return;
			}
			if (host.lastBroadcast == null)
			{
				error = (byte)NetworkError.WrongOperation;
				return;
			}
			address = LocalAddress;
			port = host.lastBroadcast.fromPort;
		}

		private static Host FindHost(int port)
		{
			foreach (var host in s_Hosts.Values)
			{
				if (host.port == port)
				{
					return host;
				}
			}
			return null;
		}

		private static Host GetHost(int hostId, out byte error)
		{
			Host host;
			s_Hosts.TryGetValue(hostId, out host);
			error = (byte)(host != null ? NetworkError.Ok : NetworkError.WrongHost);
			return host;
		}

		private static Connection GetConnection(int hostId, int connectionId, out byte error)
		{
			Host host = GetHost(hostId, out error);
			if (host == null)
			{
				return null;
			}
			Connection connection;
			host.connections.TryGetValue(connectionId, out connection);
			if (connection == null)
			{
				error = (byte)NetworkError.WrongConnection;
			}
			return connection;
		}

		private static NetEvent Enqueue(Host host, NetworkEventType type, int connectionId, int channelId, byte[] data, NetworkError error)
		{
			var e = new NetEvent();
			e.type = type;
			e.connectionId = connectionId;
			e.channelId = channelId;
			e.data = data;
			e.error = error;
			host.events.Enqueue(e);
			return e;
		}

		// Closes both ends; the other end gets a DisconnectEvent.
		private static void Drop(Connection connection)
		{
			Connection other = connection.other;
			connection.host.connections.Remove(connection.id);
			other.host.connections.Remove(other.id);
			Enqueue(other.host, NetworkEventType.DisconnectEvent, other.id, 0, null, NetworkError.Ok);
		}

		// When the running broadcast is due, every host on its port with matching credentials gets
		// its message.
		private static void SendBroadcasts()
		{
			Broadcast broadcast = s_Broadcast;
			long now = s_Clock.ElapsedMilliseconds;
			if (broadcast == null || now < broadcast.next)
			{
				return;
			}
			broadcast.next = now + broadcast.period;

			foreach (var host in s_Hosts.Values)
			{
				if (host != broadcast.host && host.port == broadcast.port && host.hearsBroadcasts
					&& host.key == broadcast.key && host.version == broadcast.version && host.subVersion == broadcast.subVersion)
				{
					Enqueue(host, NetworkEventType.BroadcastEvent, 0, 0, broadcast.message, NetworkError.Ok).fromPort = broadcast.host.port;
				}
			}
		}

		private static NetworkEventType Deliver(Host host, out int connectionId, out int channelId, byte[] buffer, int bufferSize, out int receivedSize, out byte error)
		{
			NetEvent e = host.events.Dequeue();
			connectionId = e.connectionId;
			channelId = e.channelId;
			error = (byte)e.error;
			receivedSize = 0;
			if (e.type == NetworkEventType.BroadcastEvent)
			{
				host.lastBroadcast = e;
			}
			else if (e.data != null)
			{
				error = (byte)Copy(e.data, buffer, bufferSize, out receivedSize);
			}
			return e.type;
		}

		private static NetworkError Copy(byte[] data, byte[] buffer, int bufferSize, out int receivedSize)
		{
			receivedSize = data.Length;
			if (data.Length > bufferSize || data.Length > buffer.Length)
			{
				return NetworkError.MessageToLong;
			}
			Array.Copy(data, buffer, data.Length);
			return NetworkError.Ok;
		}
	}
}
