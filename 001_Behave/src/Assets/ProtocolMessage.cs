using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using ProtoBuf;

namespace Behave.Assets {
	// Base class of the protocol messages; keeps unknown ProtoBuf extension data.
	[Serializable]
	abstract class ProtocolMessage : IExtensible
	{
		protected ProtocolMessage ()
		{
		}
		#region Implementation of IExtensible
		/// <exclude />
		IExtension ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing) 
		{ return Extensible.GetExtensionObject(ref m_ExtensionObject, createIfMissing); }
		/// <summary>
		/// Holds fields from unknown tags so that they survive a read and rewrite.
		/// </summary>
		private IExtension m_ExtensionObject;
		#endregion Implementation of IExtensible
	}

	/// <summary>
	/// <see cref="BroadcastAvailable"/> messages advertise the service end point and list the Time
	/// property for the client to calculate communications lag.
	/// </summary>
	[ProtoContract (Name = @"BroadcastAvailable")]
	class BroadcastAvailable: ProtocolMessage
	{
		#region Constructors

		/// <summary>
		/// Constructor for ProtoBuf deserialization purposes.
		/// </summary>
		public BroadcastAvailable ()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="BroadcastAvailable"/> class.
		/// </summary>
		/// <param name="endPoint">End point.</param>
		public BroadcastAvailable (IPEndPoint endPoint)
		{
			// The address is stored as raw bytes: 4 for IPv4 and 16 for IPv6.
			m_IP = endPoint.Address.GetAddressBytes ();
			m_Port = endPoint.Port;
			// The ticks come from the sender's UTC clock, in 100 ns units, so a receiver can
			// compare them with its own UtcNow to estimate the clock offset plus lag.
			m_Ticks = DateTime.UtcNow.Ticks;
		}
		#endregion Constructors

		#region Properties
		/// <summary>
		/// Return the result as an actual EndPoint instance.
		/// </summary>
		/// <value>The end point.</value>
		public IPEndPoint EndPoint
		{ get { return new IPEndPoint (new IPAddress (m_IP), m_Port); } }

		/// <summary>
		/// Gets or sets the IPV4 or IPV6 format of the IP address.
		/// </summary>
		/// <value>The IP address bytes.</value>
		[ProtoMember (1, IsRequired = true, Name = @"IP", DataFormat = ProtoBuf.DataFormat.Default)]
		public byte[]	IP
		{
			get { return m_IP; }
			set { m_IP = value; }
		}
		private byte[] m_IP;

		/// <summary>
		/// Gets or sets the IP port number.
		/// </summary>
		/// <value>The port.</value>
		[ProtoMember (2, IsRequired = true, Name = @"Port", DataFormat = ProtoBuf.DataFormat.Default)]
		public int Port
		{
			get { return m_Port; }
			set { m_Port = value; }
		}
		private int m_Port;

		/// <summary>
		/// Gets or sets the UTC time in ticks (DateTime.UtcNow.Ticks, One Tick = 0.0001ms) from the host. The client can use
		/// this to determine localtime - remotetime.
		/// </summary>
		/// <value>The ticks.</value>
		[ProtoMember (3, IsRequired = true, Name = @"Ticks", DataFormat = ProtoBuf.DataFormat.Default)]
		public long Ticks
		{
			get { return m_Ticks; }
			set { m_Ticks = value; }
		}
		private long m_Ticks;
		#endregion Properties
	}



	/// <summary>
	/// The remote service sends an <see cref="InitialStateEnd"/> message at the end of the initial synchronization
	/// of the state of the running Behavior Trees.
	/// </summary>
	[ProtoContract (Name = @"InitialStateEnd")]
	class InitialStateEnd: ProtocolMessage
	{
		#region Constructors
		/// <summary>
		/// Constructor for ProtoBuf deserialization purposes.
		/// </summary>
		public InitialStateEnd ()
		{}
		#endregion Constructors
	}

	/// <summary>
	/// The remote service sends an <see cref="AddAgent"/> message whenever an Agent is added.
	/// </summary>
	[ProtoContract (Name = @"AddAgent")]
	class AddAgent: ProtocolMessage
	{
		#region Constructors
		/// <summary>
		/// Constructor for ProtoBuf deserialization purposes.
		/// </summary>
		public AddAgent()
		{}
		#endregion Constructors
		#region Properties
		/// <summary>
		/// Get or set the ID of the agent.
		/// </summary>
		/// <value>The ID.</value>
		[ProtoMember (1, IsRequired = true, Name = @"ID", DataFormat = ProtoBuf.DataFormat.Default)]
		public int ID
		{
			get { return m_ID; }
			set { m_ID = value; }
		}
		private int m_ID;

		[ProtoMember (2, IsRequired = true, Name = @"Name", DataFormat = ProtoBuf.DataFormat.Default)]
		public string Name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}
		private string m_Name;
		#endregion Properties
	}
}
