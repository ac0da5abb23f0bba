using System.Collections.Generic;
using System.Collections.ObjectModel;
using ProtoBuf;

namespace Behave.Assets
{
	/// <summary>
	/// A <see cref="Component"/> with an ordered list of output connections to its children.
	/// </summary>
	[ProtoContract(Name = @"OutputComponent")]
	[ProtoInclude(101, typeof(Decorator))]
	[ProtoInclude(102, typeof(DecoratorComponent))]
	[ProtoInclude(103, typeof(Sequence))]
	[ProtoInclude(104, typeof(Selector))]
	[ProtoInclude(105, typeof(PrioritySelector))]
	[ProtoInclude(106, typeof(Parallel))]
	internal abstract class OutputComponent : Component
	{
		[ProtoMember(1, Name = @"Output", AsReference = true)]
		internal List<Connection> m_Output = new List<Connection>();

		private Connection m_SelectedOutput;

		internal OutputComponent() { }

		public OutputComponent(Tree tree) : base(tree) { }

		public OutputComponent(OutputComponent original, Tree tree) : base(original, tree)
		{
			// The subtree is copied too; each copy connects through AddOutput, so subtype rules apply.
			foreach (Connection connection in original.m_Output)
				new Connection(this, connection.To == null ? null : Copy(connection.To, tree));
		}

		public ReadOnlyCollection<Connection> Output
		{
			get { return m_Output.AsReadOnly(); }
		}

		public Connection SelectedOutput
		{
			get { return m_SelectedOutput; }
			set
			{
				if (m_SelectedOutput == value) return;
				m_SelectedOutput = value;
				IsDirty = true;
			}
		}

		// Returns the connection, or null when a subtype refuses it.
		public virtual Connection AddOutput(Connection connection)
		{
			if (m_Output.Contains(connection)) return connection;
			m_Output.Add(connection);
			IsDirty = true;
			return connection;
		}

		public virtual bool RemoveOutput(Connection connection)
		{
			if (!m_Output.Remove(connection)) return false;
			if (m_SelectedOutput == connection) m_SelectedOutput = null;
			IsDirty = true;
			return true;
		}

		// One place earlier, the first wrapping to the end: [A,B,C] with A gives [B,C,A].
		public virtual bool MoveBack(Connection connection)
		{
			int index = m_Output.IndexOf(connection);
			if (index < 0) return false;
			m_Output.RemoveAt(index);
			if (index == 0) m_Output.Add(connection);
			else m_Output.Insert(index - 1, connection);
			IsDirty = true;
			return true;
		}

		// One place later, the last wrapping to the front: [A,B,C] with C gives [C,A,B].
		public virtual bool MoveForward(Connection connection)
		{
			int index = m_Output.IndexOf(connection);
			if (index < 0) return false;
			m_Output.RemoveAt(index);
			if (index == m_Output.Count) m_Output.Insert(0, connection);
			else m_Output.Insert(index + 1, connection);
			IsDirty = true;
			return true;
		}

		// Detaches every child, removes it from the tree and purges its subtree in turn.
		public virtual void PurgeSubTree()
		{
			foreach (Connection connection in m_Output)
			{
				Component child = connection.To;
				if (child == null) continue;
				child.Input = null;
				Tree.Remove(child);
				if (child is OutputComponent) ((OutputComponent)child).PurgeSubTree();
			}
			m_Output.Clear();
			m_SelectedOutput = null;
		}

		// Dirty state reports up from, and clears down to, the outputs and their children.
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty) return true;
				foreach (Connection connection in m_Output)
					if (connection.IsDirty) return true;
				return false;
			}
			set
			{
				if (!value)
					foreach (Connection connection in m_Output)
						connection.IsDirty = false;
				base.IsDirty = value;
			}
		}

		public override bool Valid
		{
			get
			{
				foreach (Connection connection in m_Output)
					if (connection.To == null || !connection.To.Valid) return false;
				return base.Valid;
			}
		}

		public override bool ReplaceReferences(Asset original, Asset replacement)
		{
			if (original == null) return false;
			bool replaced = base.ReplaceReferences(original, replacement);
			foreach (Connection connection in m_Output)
				if (connection.To != null) replaced = connection.To.ReplaceReferences(original, replacement) || replaced;
			return replaced;
		}
	}
}
