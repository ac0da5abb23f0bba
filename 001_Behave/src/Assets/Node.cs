using ProtoBuf;

namespace Behave.Assets
{
	/// <summary>
	/// Base of every tree component: a node placed at a position in the editor's view of a tree.
	/// </summary>
	[ProtoContract(Name = @"Node")]
	[ProtoInclude(101, typeof(Component))]
	internal abstract class Node : Asset
	{
		[ProtoMember(1, Name = @"Position")]
		internal Point m_Position = new Point();

		internal Node() { }

		public Node(Node original)
		{
			m_Position = new Point(original.m_Position);
		}

		public Point Position
		{
			get { return m_Position; }
			set
			{
				if (m_Position.Equals(value)) return;
				m_Position = new Point(value);
				IsDirty = true;
			}
		}

		public override bool IsDirty
		{
			get { return base.IsDirty || m_Position.IsDirty; }
			set
			{
				if (!value) m_Position.IsDirty = false;
				base.IsDirty = value;
			}
		}
	}
}
