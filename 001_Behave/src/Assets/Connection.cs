using System;
using System.ComponentModel;
using System.Linq;
using ProtoBuf;

namespace Behave.Assets {
	/// <summary>
	/// The <see cref="Connection"/> class keeps track of connections between <see cref="Component"/>
	/// objects inside a <see cref="Tree"/> object, allowing <see cref="Component"/> objects to communicate
	/// with one another.
	/// </summary>
	[ProtoContract (Name = @"Connection")]
	class Connection: Asset {
		#region Fields
		/// <summary/>
		[ProtoMember (1, Name = @"From", AsReference = true)]
		internal OutputComponent m_From;
		/// <summary/>
		[ProtoMember (2, Name = @"To", AsReference = true)]
		internal Component m_To;
		/// <summary/>
		[ProtoMember (3, Name = @"Control")]
		internal bool m_Control;
		#endregion Fields
		#region Constructors
		/// <summary>
		/// Constructor used for <see cref="ProtoBuf"/> serialization/deserialization purposes.
		/// </summary>
		internal Connection() {}
		/// <summary>
		/// Connection constructor that initializes as an unconnected connection.
		/// </summary>
		/// <param name="from">A<see cref="Component"/> derived class that is starting the
		/// attachment point for this <see cref="Connection"/> object.  This could be null if this
		/// object should be a <see cref="Tree.BaseConnection"/> object.</param>
		public Connection( OutputComponent from, bool control = false )
		{
			SetFrom (from, control);
		}

		/// <summary>
		/// Constructor that initializes and attaches an <see cref="Connection"/> object
		/// between <see cref="Component"/> objects already existing in a <see cref="Tree"/>.
		/// </summary>
		/// <param name="from">A <see cref="Component"/> derived class that is starting the
		/// attachment point this new <see cref="Connection"/> object.  This could be null if this
		/// object should be a <see cref="Tree.BaseConnection"/> object.</param>
		/// <param name="to">Final <see cref="Component"/> in the <see cref="Connection"/>.</param>
		public Connection( OutputComponent from, Component to, bool control = false )
		{
			SetFrom (from, control);
			m_To = to;
			// Assigning Input marks the target component dirty.
			if (m_To != null)
				m_To.Input = this;
		}
		#endregion Constructors
		#region Properties
		/// <summary>
		/// Indicates whether this <see cref="Connection"/> or its to component have been modified.
		/// </summary>
		public override bool IsDirty
		{
			// The connection is also reported dirty when its target component is dirty.
			get { return base.IsDirty || (To != null && To.IsDirty); }
			set
			{
				if (!value && To != null)
					To.IsDirty = false;
				base.IsDirty = value;
			}
		}

		/// <exclude />
		public override string SerializationID
		{
			// Connections have no serialization ID; both reading and writing it throw.
			get { throw new ArgumentException ("Connections are not serialized"); }
			set { throw new ArgumentException ("Connections are not serialized"); }
		}

		#region IsConnected
		private void SetFrom (OutputComponent from, bool control)
		{
			// A control link is only formed when the source is a DecoratorComponent; otherwise the
			// connection becomes an ordinary output even if control was requested.
			m_Control = false;
			m_From = from;
			if (m_From != null)
			{
				DecoratorComponent decComp = from as DecoratorComponent;
				if (control && decComp != null)
				{
					m_Control = true;
					decComp.Control = this;
				}
				else
					m_From.AddOutput (this);
			}
		}
		#endregion IsConnected
		/// <summary>
		/// Returns the <see cref="Component"/> that is the source of this <see cref="Connection"/>. 
		/// </summary>
		public OutputComponent From
		{ get { return m_From; } }

		/// <summary>
		/// Returns the <see cref="Component"/> object that is the destination of this
		/// <see cref="Connection"/> or <see langword="null"/> until it is connected to a
		/// component.  Accepts <see langword="null"/> values.
		/// </summary>
		public Component To
		{
			get { return m_To; }
			set
			{
				if (m_To == value)
					return;
				m_To = value;
				IsDirty = true;
			}
		}
		/// <summary>
		/// Returns true if the destination of this <see cref="Connection"/> object will override
		/// its source's default destination connection during evaluation.
		/// </summary>
		public bool Control
		{ get { return m_Control; } }
		#endregion Properties
	}
}
