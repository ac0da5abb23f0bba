// Stand-in for the Unity engine (UnityEngine): ConnectionConfig, HostTopology and QosType, the settings of the low-level network transport (UnityEngine.Networking).
using System.Collections.Generic;

namespace UnityEngine.Networking
{
	public enum QosType { Unreliable = 0, UnreliableSequenced = 2, ReliableSequenced = 5 }

	public class ConnectionConfig
	{
		private readonly List<QosType> m_Channels = new List<QosType>();

		public int ChannelCount { get { return m_Channels.Count; } }

		// The channel id is the order of adding, from 0.
		public byte AddChannel(QosType value)
		{
			m_Channels.Add(value);
			return (byte)(m_Channels.Count - 1);
		}
	}

	public class HostTopology
	{
		public HostTopology(ConnectionConfig defaultConfig, int maxDefaultConnections)
		{
			DefaultConfig = defaultConfig;
			MaxDefaultConnections = maxDefaultConnections;
		}

		public ConnectionConfig DefaultConfig { get; private set; }

		public int MaxDefaultConnections { get; private set; }
	}
}
