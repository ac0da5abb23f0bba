/*
 * A utility graph is a record holding a tree of nodes under a single root. Combine nodes (operator
 * and gate nodes) own an ordered list of children, and the leaves are constants or references to
 * other records. Each node's pointers to its graph and parent are not among the serialized
 * members, so after loading, the graph calls Restore on the root, which walks down and rebuilds
 * them. Copies are made through reflection, using each node type's copy constructor, which
 * attaches the copy under its new parent or as the root of the new graph. Dirty, validity and
 * reference queries recurse from the graph through the root into the children.
 */
using UnityEngine;
using ProtoBuf;
using System.Reflection;
using System.Collections.Generic;

namespace Behave.Assets {
	// Base type for all nodes in a utility graph
	[ProtoContract(Name="GraphNode")]
	[ProtoInclude(101, typeof(CombineNode))]
	[ProtoInclude(102, typeof(ConstantNode))]
	[ProtoInclude(103, typeof(RecordNode))]
	internal abstract class GraphNode : Asset
	{
		/// <summary>
		/// Looks up a constructor taking (the node's exact runtime type, CombineNode,
		/// UtilityGraph). Every concrete node type therefore needs one. For example, a GateNode is
		/// copied through GateNode(GateNode, CombineNode, UtilityGraph).
		/// </summary>
		public static GraphNode Copy(GraphNode original, CombineNode parent, UtilityGraph owner)
		{
			// Find the constructor of the derived class taking the same type as the one we are copying
			ConstructorInfo constructor = original.GetType().GetConstructor (new System.Type[] {original.GetType(), typeof(CombineNode), typeof(UtilityGraph)});
			return (GraphNode)(constructor.Invoke(new System.Object[] {original, parent, owner}));
		}
		/// <summary>
		/// Moves a subtree into a graph of its own. It copies node as the root of a new graph named
		/// with the library's UniqueRecordName, removes node from its parent, and adds a RecordNode
		/// targeting the new graph under that same parent, then selects it. Returns null for a root
		/// node, which has no parent.
		/// </summary>
		public static UtilityGraph FormNewGraph(GraphNode node)
		{
			if (node.Parent == null) { return null; }
			// The new graph's constructor gives it a default constant root. Copying with a null
			// parent replaces that root through the Root setter.
			UtilityGraph graph = new UtilityGraph(node.Graph.Library.UniqueRecordName, node.Graph.Library);
			graph.Root = Copy(node, null, graph);
			node.Parent.Remove(node);
			// node.Parent is read again after the removal, which works because Remove does not
			// clear it. The RecordNode is appended, so it lands at the end of the parent's
			// children rather than at node's old position.
			RecordNode record = new RecordNode(node.Parent, node.Graph);
			record.Target = graph;
			node.Graph.SelectedNode = record;
			return graph;
		}
		public UtilityGraph Graph { get { return m_Graph; } }
		public CombineNode Parent { get { return m_Parent; } internal set { m_Parent = value; } }
		/// <summary>
		/// These are the leaf defaults: always valid, no references, nothing to collect and no
		/// children to remove. Subclasses override what applies to them.
		/// </summary>
		public virtual bool Valid { get { return true; } }
		/// <summary>
		/// The base version only resets the graph pointer. CombineNode also relinks its children.
		/// </summary>
		public virtual void Restore(UtilityGraph graph) { m_Graph = graph;	}
		public virtual bool RemoveReferences(Record record) { return false; }
		public virtual bool References(Record record) { return false; }
		public virtual bool ReplaceReferences(Record original, Record replacement) { return false; }
		public virtual void CollectDependencies(HashSet<Record> dependencies) {	}
		public virtual bool Remove(GraphNode node) { return false; }
		
		internal UtilityGraph m_Graph = null;
		internal CombineNode m_Parent = null;
		internal GraphNode() { }
		/// <summary>
		/// Attaches the node during construction. With a parent it is added under that parent.
		/// Without one it becomes the graph's root through the Root setter, which marks the graph
		/// dirty.
		/// </summary>
		public GraphNode(CombineNode parent, UtilityGraph graph)
		{
			m_Graph = graph;
			if (parent != null)
            {
                parent.Add(this);
            }
            else
            {
			    graph.Root = this;
            }
		}
		/// <summary>
		/// Attaches the copy in the same way. Node-specific fields are copied by the derived
		/// constructors, which run after this one.
		/// </summary>
		public GraphNode(GraphNode original, CombineNode parent, UtilityGraph graph) 
		{
			m_Graph = graph;
			if (parent != null)
            {
                parent.Add(this);
            }
            else
            {
                graph.Root = this;
            }
		}
	}
	
	// Combiner nodes are nodes which can combine values. They cannot have an input set or be set as an output.
	// They can only have children - which can be either combiners or just plain nodes
	[ProtoContract(Name="CombineNode")]
	[ProtoInclude(101, typeof(OperatorNode))]
	[ProtoInclude(102, typeof(GateNode))]
	internal abstract class CombineNode : GraphNode {
		public abstract System.Collections.ObjectModel.ReadOnlyCollection<GraphNode> Children { get; }
		public string Comment { get { return m_Comment; } set { if (value == m_Comment) { return; } m_Comment = value; IsDirty = true; } }
		/// <summary>
		/// Valid only when every child is valid. A combiner with no children counts as valid.
		/// </summary>
		public override bool Valid { 
			get 
			{ 
				foreach (GraphNode node in Children) 
				{
					if (!node.Valid) 
					{
						return false;
					}
				}
				return true;
			} 
		}
		/// <summary>
		/// Recurses through the children, so a change deep in the tree shows up at the root.
		/// Setting false clears all descendants, while setting true marks only this node.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty)
				{
					return true;
				}
				else
				{
					foreach(GraphNode node in Children)
					{
						if (node.IsDirty)
						{
							return true;
						}
					}
					return false;
				}
			}
			set
			{
				base.IsDirty = value;
				if (value)
				{
					return;
				}
				foreach(GraphNode node in Children)
				{
					node.IsDirty = false;
				}
			}
		}

		public abstract bool Add(GraphNode child);
		public abstract bool AddRange(IEnumerable<GraphNode> children);
		public abstract void Clear();
		/// <summary>
		/// Sets each child's Parent to this node before recursing into it, rebuilding the parent
		/// links that are not serialized.
		/// </summary>
		public override void Restore(UtilityGraph graph)
		{
			base.Restore(graph);
			foreach (GraphNode child in Children)
            {	
                child.Parent = this;
				child.Restore(graph);
            }
		}
		/// <summary>
		/// The call is placed before the ||, so every child is visited even after one has returned
		/// true.
		/// </summary>
		public override bool RemoveReferences(Record record)
		{
			bool removed = false;
			foreach (GraphNode node in Children)
			{
				removed = node.RemoveReferences(record) || removed;
			}
			return removed;
		}
		/// <summary>
		/// Stops at the first child that references the record.
		/// </summary>
		public override bool References(Record record)
		{
			foreach (GraphNode node in Children)
			{
				if (node.References(record))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// The call is placed before the ||, so every child gets its references replaced.
		/// </summary>
		public override bool ReplaceReferences(Record original, Record replacement)
		{
			bool replaced = false;
			foreach(GraphNode node in Children)
			{
				replaced = node.ReplaceReferences(original, replacement) || replaced;
			}
			return replaced;
		}
		public override void CollectDependencies(HashSet<Record> dependencies)
		{
			if (dependencies == null)
			{
				return;
			}
			foreach (GraphNode node in Children)
			{
				node.CollectDependencies(dependencies);
			}
		}
		
		public abstract bool MoveBack(GraphNode child);
		public abstract bool MoveForward(GraphNode child);
		
		// Serialised data
		[ProtoMember(1, Name="Comment", AsReference=true)]
		internal string m_Comment = null;
		internal CombineNode() { }
		public CombineNode(CombineNode parent, UtilityGraph owner) : base(parent, owner)
		{
		}
		public CombineNode(CombineNode original, CombineNode parent, UtilityGraph owner) : base(original, parent, owner) {
		}
	}

	[ProtoContract(Name="OperatorNode")]
	internal class OperatorNode : CombineNode
	{
		public override System.Collections.ObjectModel.ReadOnlyCollection<GraphNode> Children { get { return m_Children.AsReadOnly(); } }
		public OperatorType Type { get { return m_Type; } set { if (value == m_Type) { return; } m_Type = value; IsDirty = true; } }

		/// <summary>
		/// Rejects null and any child already present. Otherwise it appends the child and sets the
		/// child's Parent to this node.
		/// </summary>
		public override bool Add(GraphNode child)
		{
			if ((child == null) || m_Children.Contains(child))
			{
				return false;
			}
			m_Children.Add(child);
			child.Parent = this;
			IsDirty = true;
			return true;
		}
		/// <summary>
		/// Returns true even when some children were rejected.
		/// </summary>
		public override bool AddRange(IEnumerable<GraphNode> children)
		{
			foreach (GraphNode node in children)
			{
				Add(node);
			}
			return true;
		}
		/// <summary>
		/// Removes node from this node's children if it is there, then asks each remaining child to
		/// remove it as well, so node is found at any depth. For example, with children [A, B] and
		/// B holding [C], Remove(C) takes C out of B, marks both dirty and returns true.
		/// </summary>
		public override bool Remove(GraphNode node)
		{
			bool deleteSelf = (node == this);
			bool removed = false;
			if (m_Children.Contains(node))
			{
				m_Children.Remove(node);
				IsDirty = removed = true;
			}
			foreach (GraphNode child in m_Children)
			{
				if (child.Remove(deleteSelf ? child : node))
				{
					IsDirty = removed = true;
				}
			}
			return removed;
		}
		public override void Clear()
		{
			m_Children.Clear();
		}
		
		/// <summary>
		/// Moves child one slot toward the front, and the first child wraps to the end. For
		/// example, with [A, B, C], MoveBack(B) gives [B, A, C], and MoveBack(A) gives [B, C, A].
		/// </summary>
		public override bool MoveBack(GraphNode child)
		{
			int where = m_Children.IndexOf(child);
			if (where < 0)
			{
				return false;
			}
			m_Children.RemoveAt(where);
			if (where == 0)
			{
				m_Children.Add(child);
			}
			else
			{
				m_Children.Insert(where - 1, child);
			}
			IsDirty = true;
			return true;
		}
		/// <summary>
		/// Moves child one slot toward the back, and the last child wraps to the front. With [A, B,
		/// C], MoveForward(B) gives [A, C, B]. For MoveForward(C), index 2 equals the count after
		/// RemoveAt, so the result is [C, A, B].
		/// </summary>
		public override bool MoveForward(GraphNode child)
		{
			int where = m_Children.IndexOf(child);
			if (where < 0)
			{
				return false;
			}
			m_Children.RemoveAt(where);
			if (where == m_Children.Count)
			{
				m_Children.Insert(0, child);
			}
			else
			{
				m_Children.Insert(where + 1, child);
			}
			IsDirty = true;
			return true;
		}
		
		[ProtoMember(1, Name="Children", AsReference=true)]
		internal List<GraphNode> m_Children = new List<GraphNode>();
		[ProtoMember(2, Name="Type")]
		internal OperatorType m_Type = OperatorType.Addition;
		internal OperatorNode() { }
		public OperatorNode(CombineNode parent, UtilityGraph owner) : base(parent, owner)
		{
		}
		/// <summary>
		/// The base constructor has already attached this copy. Each original child is then copied
		/// with this node as its parent, which duplicates the whole subtree in the same order.
		/// </summary>
		public OperatorNode(OperatorNode original, CombineNode parent, UtilityGraph owner) : base(original, parent, owner) 
		{
			m_Type = original.Type;
			foreach (GraphNode childOriginal in original.Children)
			{
				GraphNode.Copy(childOriginal, this, owner);
			}
		}
	}
	
	[ProtoContract(Name="GateNode")]
	internal class GateNode : CombineNode
	{
		public override System.Collections.ObjectModel.ReadOnlyCollection<GraphNode> Children { get { return m_Children.AsReadOnly(); } }
		public GateType Type { get { return m_Type; } set { if (value == m_Type) { return; } m_Type = value; IsDirty = true; } }
		/// <summary>
		/// Negative values are ignored.
		/// </summary>
		public int Precision { 
			get {
				return m_Precision; 
			} 
			set {
				if (value < 0) {
					return;
				}
				m_Precision = value;
				IsDirty = true;
			}
		}
		
		/// <summary>
		/// Rejects null and any child already present. Otherwise it appends the child and sets the
		/// child's Parent to this node.
		/// </summary>
		public override bool Add(GraphNode child)
		{
			if ((child == null) || m_Children.Contains(child))
			{
				return false;
			}
			m_Children.Add(child);
			child.Parent = this;
			IsDirty = true;
			return true;
		}
		public override bool AddRange(IEnumerable<GraphNode> children)
		{
			foreach (GraphNode node in children)
			{
				Add(node);
			}
			return true;
		}
		/// <summary>
		/// Uses the same recursive removal as OperatorNode.Remove.
		/// </summary>
		public override bool Remove(GraphNode node)
		{
			bool deleteSelf = (node == this);
			bool removed = false;
			if (m_Children.Contains(node))
			{
				m_Children.Remove(node);
				IsDirty = removed = true;
			}
			foreach (GraphNode child in m_Children)
			{
				if (child.Remove(deleteSelf ? child : node))
				{
					IsDirty = removed = true;
				}
			}
			return removed;
		}
		public override void Clear()
		{
			m_Children.Clear();
		}
		
		/// <summary>
		/// Uses the same wrap-around reordering as OperatorNode.MoveBack.
		/// </summary>
		public override bool MoveBack(GraphNode child)
		{
			int where = m_Children.IndexOf(child);
			if (where < 0)
			{
				return false;
			}
			m_Children.RemoveAt(where);
			if (where == 0)
			{
				m_Children.Add(child);
			}
			else
			{
				m_Children.Insert(where - 1, child);
			}
			IsDirty = true;
			return true;
		}
		/// <summary>
		/// Uses the same wrap-around reordering as OperatorNode.MoveForward.
		/// </summary>
		public override bool MoveForward(GraphNode child)
		{
			int where = m_Children.IndexOf(child);
			if (where < 0)
			{
				return false;
			}
			m_Children.RemoveAt(where);
			if (where == m_Children.Count)
			{
				m_Children.Insert(0, child);
			}
			else
			{
				m_Children.Insert(where + 1, child);
			}
			IsDirty = true;
			return true;
		}
		
		[ProtoMember (1, Name="Children", AsReference=true)]
		internal List<GraphNode> m_Children = new List<GraphNode>();
		[ProtoMember(2, Name="Type")]
		internal GateType m_Type = GateType.Largest;
		[ProtoMember(3, Name="Precision")]
		internal int m_Precision = 2;

		internal GateNode() { }
		public GateNode(CombineNode parent, UtilityGraph owner) : base(parent, owner)
		{
		}
		/// <summary>
		/// Copies the gate type and precision, then duplicates each child under this node.
		/// </summary>
		public GateNode(GateNode original, CombineNode parent, UtilityGraph owner) : base(original, parent, owner) 
		{
			m_Type = original.Type;
			m_Precision = original.Precision;
			foreach (GraphNode childOriginal in original.Children)
			{
				GraphNode.Copy(childOriginal, this, owner);
			}
		}
	}

	/// <summary>
	/// A leaf holding a fixed value, which defaults to 1.
	/// </summary>
	[ProtoContract(Name="ConstNode")]
	internal class ConstantNode : GraphNode
	{
		public float Value { get { return m_Value; } set { if (value == m_Value) { return; } m_Value = value; IsDirty = true; } }
		
		[ProtoMember(1, Name="Value")]
		internal float m_Value = 1.0f;
		internal ConstantNode() { }
		public ConstantNode(CombineNode parent, UtilityGraph owner) : base(parent, owner)
		{
		}
		public ConstantNode(ConstantNode original, CombineNode parent, UtilityGraph owner) : base(original, parent, owner)
		{
			m_Value = original.m_Value;
		}
	}
	
	[ProtoContract(Name="RecordNode")]
	internal class RecordNode : GraphNode
	{
		public Record Target { get { return m_Target; } set { if (value == m_Target) { return; } m_Target = value; IsDirty = true; } }
		/// <summary>
		/// Invalid until a target is set.
		/// </summary>
		public override bool Valid { get { return (m_Target != null); } }
		
		[ProtoMember(1, Name="Target", AsReference=true)]
		internal Record m_Target = null;
		internal RecordNode() { }
		public RecordNode(CombineNode parent, UtilityGraph owner) : base(parent, owner)
		{
		}
		/// <summary>
		/// The copy keeps the same target as the original.
		/// </summary>
		public RecordNode(RecordNode original, CombineNode parent, UtilityGraph owner) : base(original, parent, owner)
		{
			m_Target = original.m_Target;
		}
		public override bool RemoveReferences(Record record)
		{
			if (m_Target == record)
			{
				m_Target = null;
				return true;
			}
			return false;
		}
		/// <summary>
		/// True if the target is record itself or the target references it, so indirect use through
		/// another graph or curve is found.
		/// </summary>
		public override bool References(Record record)
		{
			return ((m_Target != null) && ((m_Target == record) || m_Target.References(record)));
		}
		public override bool ReplaceReferences(Record original, Record replacement)
		{
			if (m_Target == original)
			{
				m_Target = replacement;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Adds the target and then recurses into it. A target already in the set is skipped, which
		/// ends cycles and avoids repeat work.
		/// </summary>
		public override void CollectDependencies(HashSet<Record> dependencies)
		{
			if ((dependencies == null) || (m_Target == null) || dependencies.Contains(m_Target))
			{
				return;
			}
			dependencies.Add(m_Target);
			m_Target.CollectDependencies(dependencies);
		}
	}
	
	// Utility graphs are used to produce values for utility nodes or curves
	[ProtoContract(Name="UtilityGraph")]
	internal class UtilityGraph : Record
	{
		internal UtilityGraph() { }
		/// <summary>
		/// The ConstantNode sets itself as Root in its constructor, so a new graph never starts
		/// empty.
		/// </summary>
		public UtilityGraph(string name, Library library) : base(name, library) { new ConstantNode(null, this); }
		public UtilityGraph(string name, UtilityGraph original, Library library) : base(name, original, library) { if (original.Root != null) { Root = GraphNode.Copy(original.Root, null, this); } }

		/// <summary>
		/// Rebuilds the graph and parent pointers through the whole node tree after loading.
		/// </summary>
		[ProtoAfterDeserialization] internal void OnDeserialized() { if (m_Root != null) { m_Root.Restore(this); } }

		public override bool IsDirty 
		{ 
			get 
			{
				return base.IsDirty || ((m_Root != null) && m_Root.IsDirty);
			}
			set 
			{
				base.IsDirty = value;
				if (value || (m_Root == null))
				{
					return;
				}
				m_Root.IsDirty = false;
			}
		}
		public GraphNode Root { get { return m_Root; } set { if (value == m_Root) { return; } m_Root = value; IsDirty = true; } }
		private GraphNode m_SelectedNode = null;
		/// <summary>
		/// Changing the selection does not mark the graph dirty, unlike the other setters in this
		/// file.
		/// </summary>
		public GraphNode SelectedNode { get { return m_SelectedNode; } set { m_SelectedNode = value; } }
		/// <summary>
		/// Invalid when there is no root or when any node under the root is invalid.
		/// </summary>
		public override bool Valid { get { return (m_Root != null) && (m_Root.Valid); } }
		public override bool RemoveReferences(Record record)
		{ 
			if (m_Root != null)
			{
				return m_Root.RemoveReferences(record);
			}
			return false;
		}
		public override bool References(Record record)
		{
			if (m_Root != null)
			{
				return m_Root.References(record);
			}
			return false;
		}
		public override bool ReplaceReferences(Record original, Record replacement)
		{
			if (m_Root != null)
			{
				return m_Root.ReplaceReferences(original, replacement);
			}
			return false;
		}
		public override void CollectDependencies(HashSet<Record> dependencies)
		{
			if ((dependencies == null) || (m_Root == null))
			{
				return;
			}
			m_Root.CollectDependencies(dependencies);
		}
		/// <summary>
		/// Removing the root goes through Root's setter, so the graph is marked dirty.
		/// </summary>
		public void Remove(GraphNode node) {
			if (m_SelectedNode == node) {
				m_SelectedNode = null;
			}
			if (m_Root != null) {
				m_Root.Remove(node);
			}
			if (m_Root == node) {
				Root = null;
			}
		}

		// Serialised Data
		[ProtoMember(1, Name="Root", AsReference=true)]
		internal GraphNode m_Root = null;
	}
}
