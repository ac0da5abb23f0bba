using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using ProtoBuf;

namespace Behave.Assets
{
	/// <summary>
	/// The <see cref="Component"/> class is the base class for all components that can be used in
	/// <see cref="Tree"/> objects.
	/// </summary>
	[ProtoContract (Name = @"Component")]
	[ProtoInclude (101, typeof (OutputComponent))]
	[ProtoInclude (102, typeof (Reference))]
	[ProtoInclude (103, typeof (Action))]
	[ProtoInclude (104, typeof (Writer))]
	[ProtoInclude (105, typeof (Tester))]
	abstract class Component: Node
	{
		#region constants
		/// <summary>
		/// Vertical offset used by FormNewTree to place a new tree's root below the origin.
		/// </summary>
		public const float kDefaultYPosition = 70f;
		#endregion constants

		public abstract string Description { get; }
		#region Constructors
		/// <summary>
		/// Constructor used for ProtoBuf seralization/deserialization.
		/// </summary>
		internal Component() {}

		/// <summary>
		/// Initializes a <see cref="Component"/> object and adds it to the specified
		/// <see cref="Tree"/>
		/// </summary>
		/// <param name="tree">Tree to add the newly constructed <see cref="Component"/> object to.</param>
		/// <originalname>Component</originalname>
		public Component(Tree tree)
		{
			// The tree is required: passing null throws when the component adds itself.
			m_Tree = tree;
			m_Tree.Add (this);
		}

		/// <summary>
		/// Copy constructor that creates a duplicate of the specified <see cref="Component"/> and adds
		/// it to the specified <see cref="Tree"/>.
		/// </summary>
		/// <param name="original">Source <see cref="Component"/> object to copy.</param>
		/// <param name="tree">Tree in which to add the newly constructed <see cref="Component"/>.
		/// This could be a different tree than the original.</param>
		/// <originalname>Component</originalname>
		public Component(Component original, Tree tree) :
		base (original)
		{
			m_Tree = tree;
			m_Tree.Add (this);
			m_Invert = original.m_Invert;
			m_Instant = original.m_Instant;
			m_Context = original.m_Context;
			m_Comment = original.m_Comment;

			// Each Parameter copy attaches itself to this component through its own constructor.
			foreach (Parameter parameter in original.Parameters)
				new Parameter (parameter, this);
		}
		#endregion Constructors
		#region Action Packing
		/// <summary>
		/// Pack virtual method provided for <see cref="ProtoBuf"/> serialization. Setting the
		/// parameter member variables to null.
		/// </summary>
		/// <exclude />
		internal virtual void Pack()
		{
			foreach (Parameter parameter in m_Parameters)
			{
				parameter.m_Component = null;
			}
		}
		/// <summary>
		/// Unpack virtual method provided for <see cref="ProtoBuf"/> serialization. Sets the
		/// parameter member variables to reference this action.
		/// </summary>
		/// <exclude />
		internal virtual void Unpack()
		{
			foreach (Parameter parameter in m_Parameters)
				parameter.m_Component = this;
		}
		#endregion Action Packing
		#region Properties
		/// <summary>
		/// Indicates whether this <see cref="Component"/> or any of its <see cref="Parameter"/> objects have
		/// been modified.
		/// </summary>
		public override bool IsDirty
		{
			get
			{
				if (base.IsDirty)
					return true;
				foreach (Parameter parameter in m_Parameters)
				{
					if (parameter.IsDirty)
						return true;
				}
				return false;
			}
			set
			{
				// Clearing the flag cascades to every parameter; setting it true only marks the
				// component itself.
				if (!value)
				{
					for (int index = 0; index < m_Parameters.Count; ++index)
						m_Parameters[index].IsDirty = false;
				}
				base.IsDirty = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="Tree"/> object that contains this <see cref="Component"/>.
		/// </summary>
		public Tree Tree
		{
			get { return m_Tree; }
		}

		/// <summary>
		/// Gets the ID of this <see cref="Component"/> in its <see cref="Tree"/>.
		/// </summary>
		/// <remarks>
		/// Because <see cref="Component"/> objects can be adding to and removed from
		/// <see cref="Tree"/> objects, the index returned by this property can change
		/// in the future.
		/// </remarks>
		public int ID
		{
			get { return m_Tree.ComponentID (this); }
		}
		/// <summary>
		/// Gets whether or not this <see cref="Component"/> is attached to the starting
		/// <see cref="Component"/> in a <see cref="Tree"/>.
		/// </summary>
		public bool Dangling
		{
			get
			{
				// Walks up the input chain. The component is attached only if the first connection
				// with no source is the tree's BaseConnection.
				for (Connection i = Input; i != null; i = i.From.Input)
				{
					if (i.From == null)
						return this.Tree.BaseConnection != i;
				}
				return true;
			}
		}

		/// <summary>
		/// Gets or sets the input <see cref="Connection"/> of this <see cref="Component"/>.
		/// </summary>
		public Connection Input
		{
			get { return m_Input; }
			set
			{
				if (m_Input == value)
					return;
				m_Input = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets whether this <see cref="Component"/> returns its opposite value (<see cref="BehaveResult.Success"/>
		/// if it would return <see cref="BehaveResult.Failure"/> otherwise)
		/// </summary>
		public bool Invert
		{
			get { return m_Invert; }
			set
			{
				if (m_Invert == value)
					return;
				m_Invert = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets whether this <see cref="Component"/> is instant.
		/// </summary>
		public virtual bool Instant
		{
			get { return m_Instant; }
			set
			{
				if (m_Instant == value)
					return;
				m_Instant = value;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Gets or sets the context specified for this <see cref="Component"/>.
		/// </summary>
		public string Context
		{
			get { return string.IsNullOrEmpty (m_Context) ? string.Empty : m_Context; }
			set
			{
				// The check reads the stored value, so a null m_Context always falls through to
				// the assignment. Null or empty input is stored as string.Empty, and any other
				// input goes through CleanName.
				if (m_Context != null && m_Context.Equals (value))
					return;
				m_Context = !string.IsNullOrEmpty (value) ? Library.CleanName (value) : string.Empty;
				IsDirty = true;
			}
		}

		/// <summary>
		/// Applies a comment to this <see cref="Component"/> in the visual editor.
		/// </summary>
		public string Comment
		{
			get { return m_Comment; }
			set
			{
				// Equals is called on the stored value, so a null m_Comment throws here.
				if (m_Comment.Equals (value))
					return;
				m_Comment = value;
				IsDirty = true;
			}
		}
		#endregion Properties
		#region Parameters
		/// <summary>
		/// Returns the <see cref="Parameter"/> objects attached to this
		/// <see cref="Component"/> object.
		/// </summary>
		public ReadOnlyCollection<Parameter>	Parameters
		{
			get { return m_Parameters.AsReadOnly(); }
		}
		/// <summary>
		/// Adds the specified <see cref="Parameter"/> object to this <see cref="Component"/>
		/// object.  If the parameter is already attached, nothing changes.
		/// </summary>
		/// <param name="parameter">The <see cref="Parameter"/> object to add to this
		/// <see cref="Component"/> object.</param>
		public Parameter Add(Parameter parameter)
		{
			if (m_Parameters.Contains (parameter))
				return parameter;
			m_Parameters.Add (parameter);
			// Reference components targeting this tree re-evaluate their parameters so they see
			// the added one.
			foreach (Tree tree in m_Tree.Library.Trees)
			{
				foreach (Component component in tree.Components)
				{
					Reference referenceComponent = component as Reference;
					if (referenceComponent!=null && referenceComponent.Target == m_Tree)
						referenceComponent.EvaluateParameters ();
				}
			}
			IsDirty = true;
			return parameter;
		}
		/// <summary>
		/// Removes the specified parameter from this component.
		/// </summary>
		/// <param name="parameter">The <see cref="Parameter"/> object to remove from this
		/// <see cref="Component"/> object.</param>
		public bool Remove(Parameter parameter)
		{
			if (!m_Parameters.Contains (parameter))
				return false;
			if (parameter.Component.Tree.SelectedParameter == parameter)
				parameter.Component.Tree.SelectedParameter = null;
			m_Parameters.Remove (parameter);
			m_Tree.EvaluateParameters ();
			IsDirty = true;
			return true;
		}

		public int ParameterID(Parameter parameter)
		{
			return m_Parameters.IndexOf (parameter);
		}

		/// <summary>
		/// Gets whether this <see cref="Component"/> is configured correctly.
		/// </summary>
		public virtual bool Valid
		{ get { return true; }}
		#endregion Parameters
		#region Static Methods

		/// <summary>
		/// Helper method that make a copy of a <see cref="Component"/>.
		/// </summary>
		/// <param name="original">Source <see cref="Component"/> object to copy.</param>
		/// <param name="destinationTree">Tree in which to add the newly constructed <see cref="Component"/>.
		/// This could be a different tree than the original.</param>
		/// <returns>A copy of <paramref name="original" /></returns>
		public static Component Copy (Component original, Tree destinationTree)
		{
			// Relies on every concrete subtype having a public (SameType, Tree) copy constructor;
			// without one, GetConstructor returns null and Invoke throws.
			return (Component)original.GetType ().GetConstructor (new Type [] {original.GetType (), typeof (Tree)}).Invoke (new object [] {original, destinationTree});
		}

		/// <summary>
		/// Helper method that completely deletes a component from its tree and cleans up all references.
		/// </summary>
		/// <param name="component">Component.</param>
		public static void Delete (Component component)
		{

			// The component leaves the tree first. Its incoming link is then detached from the
			// parent, or cleared as the tree's base connection when it has no parent.
			component.Tree.Remove (component);
			if (component.Input != null)
			{
				if (component.Input.From != null)
					component.Input.From.RemoveOutput (component.Input);
				else
					component.Tree.BaseConnection = null;
				component.Input.To = null;
				component.Input = null;
			}

			OutputComponent OutputComponent = component as OutputComponent;
			if (OutputComponent != null)
			{
				foreach (Connection connection in OutputComponent.Output)
				{
					if (connection.To != null)
					{
						connection.To.Input = null;
						connection.To = null;
					}
				}
			}

			// The control connection is held separately from Output, so its target has to be
			// detached on its own.
			DecoratorComponent decorator = component as DecoratorComponent;
			if (decorator != null && decorator.Control != null && decorator.Control.To != null)
			{
				decorator.Control.To.Input = null;
				decorator.Control.To = null;
			}

		}

		/// <summary>
		/// Helper method for converting a <see cref="Component"/> to its own <see cref="Tree"/>.
		/// </summary>
		/// <param name="component">Component.</param>
		public static Tree FormNewTree (Component component)
		{
			// The copy becomes the new tree's root and is shifted so that it sits at (0,
			// kDefaultYPosition). For example, a copy at (120, 40) moves by (-120, 30) and ends at
			// (0, 70).
			Tree newTree = component.m_Tree.Library.Add (new Tree (component.m_Tree.Library.UniqueTreeName, component.m_Tree.Library));
			newTree.SelectedComponent = Copy (component, newTree);
			newTree.BaseConnection = new Connection (null, newTree.SelectedComponent, false);
			Drag (newTree.SelectedComponent, new Point (-newTree.SelectedComponent.Position.X, -newTree.SelectedComponent.Position.Y + kDefaultYPosition), true);
			// A Reference to the new tree takes the original's place and position, and inherits
			// its input connection.
			Component reference = new Reference (newTree, component.m_Tree);
			reference.Position = component.Position;
			if (component.m_Input != null)
			{
				reference.m_Input = component.m_Input;
				reference.m_Input.To = reference;
				component.m_Input = null;
			}
			// The subtree is purged before Delete so that connection cleanup sees no remaining
			// children.
			if (component is OutputComponent)
				((OutputComponent)component).PurgeSubTree ();
			Delete (component);
			return newTree;
		}

		/// <summary>
		/// Helper to make sure a parameter can be added to a <see cref="Component" />.
		/// </summary>
		/// <returns><c>true</c>, if a parameter can be added, <c>false</c> otherwise.</returns>
		/// <param name="component">Component.</param>
		public static bool CanAddParameter (Component component)
		{
			// Any component may have one parameter; only an Action may have up to three.
			if (component.Parameters.Count < 1)
				return true;
			return (component is Action && component.Parameters.Count < 3);
		}

		/// <summary>
		/// Helper to drag a component and its efferent children around.
		/// </summary>
		/// <param name="component">Component.</param>
		/// <param name="drag">Drag.</param>
		/// <param name="subtree">auto drag connected children along</param>
		public static void Drag (Component component, Point drag, bool subtree = true)
		{
			component.Position = new Point (component.Position.X + drag.X, component.Position.Y + drag.Y);
			if (subtree)
			{
				OutputComponent output = component as OutputComponent;
				if (output != null)
				{
					foreach (Connection connection in output.Output)
						Drag (connection.To, drag, true);
					DecoratorComponent decorator = output as DecoratorComponent;
					if (decorator != null && decorator.Control != null)
						Drag (decorator.Control.To, drag, true);
				}
			}
		}
		#endregion Static Methods

		#region Replace Refs
		/// <summary>
		/// Virtual method defining whether a component should replace a reference to a certain Asset. 
		/// Unless implemented in a derived class, the method returns false.
		/// </summary>
		/// <param name="original">Original.</param>
		/// <param name="replacement">Replacement.</param>
		public virtual bool ReplaceReferences (Asset original, Asset replacement)
		{
			return false;
		}
		#endregion

		#region Fields
		[ProtoMember (1, Name = @"Tree", AsReference = true)]
		internal Tree m_Tree;
		[ProtoMember (2, Name = @"Input", AsReference = true)]
		internal Connection m_Input;
		[ProtoMember (3, Name = @"Invert")]
		internal bool m_Invert;
		[ProtoMember (4, Name = @"Instant")]
		internal bool m_Instant;
		[ProtoMember (5, Name = @"Context")]
		internal string m_Context = string.Empty;
		[ProtoMember (6, Name = @"Comment")]
		internal string m_Comment = string.Empty;
		[ProtoMember (7, Name = @"Parameters", AsReference = true)]
		internal List<Parameter> m_Parameters = new List<Parameter> ();
		#endregion Fields
	}
}
