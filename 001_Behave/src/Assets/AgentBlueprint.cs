/*
 * Describes an agent by a name, a base class and the list of trees it supports. Every setter
 * change and every real list change marks it dirty, and the copy constructor registers the
 * duplicate in the given library.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using ProtoBuf;

namespace Behave.Assets
{
	[ProtoContract (Name = @"AgentBlueprint")]
	class AgentBlueprint: Asset
	{
		#region Properties
		public string Name
		{
			get { return m_Name; }
			set
			{
				if (m_Name == value)
					return;
				m_Name = Library.CleanName (value);
				IsDirty = true;
			}
		}

		public string BaseClass
		{
			get { return m_BaseClass; }
			set
			{
				if (m_BaseClass == value)
					return;
				m_BaseClass = value;
				IsDirty = true;
			}
		}

		public override string ToString()
		{
			return m_Name;
		}
		#endregion Properties

		#region SupportedTrees
		public ReadOnlyCollection<Tree>	SupportedTrees
		{
			get { return m_SupportedTrees.AsReadOnly(); }
		}
		/// <summary>
		/// Adding a tree that is already present changes nothing and leaves IsDirty alone, so this
		/// path holds each tree at most once.
		/// </summary>
		public Tree Add(Tree tree)
		{
			if (m_SupportedTrees.Contains (tree))
				return tree;
			m_SupportedTrees.Add (tree);
			IsDirty = true;
			return tree;
		}
		public bool Remove(Tree tree)
		{
			if (!m_SupportedTrees.Contains (tree))
				return false;
			m_SupportedTrees.Remove (tree);
			IsDirty = true;
			return true;
		}
		#endregion SupportedTrees

		#region Construction
		internal AgentBlueprint()
		{
		}

		/// <summary>
		/// The name is stored as given rather than passed through CleanName as the Name setter
		/// does, and IsDirty stays false.
		/// </summary>
		public AgentBlueprint(string name)
		{
			m_Name = name;
		}

		public AgentBlueprint(string name, AgentBlueprint original, Library library)
		{
			m_Name = name;
			m_BaseClass = original.BaseClass;
			// The copy shares the original's Tree objects rather than cloning them, and it is
			// added to the library only after its fields are set.
			m_SupportedTrees.AddRange (original.SupportedTrees);
			library.Add (this);
		}
		#endregion Construction

		#region Fields
		[ProtoMember (1, Name = @"Name")]
		internal string m_Name;
		[ProtoMember (2, Name = @"BaseClass")]
		internal string m_BaseClass;
		/// <summary>
		/// With AsReference, ProtoBuf writes each Tree once and links later uses to it, so a tree
		/// shared with other assets stays one object after reading.
		/// </summary>
		[ProtoMember (3, Name = @"SupportedTrees", AsReference = true)]
		internal List<Tree> m_SupportedTrees = new List<Tree> ();
		#endregion Fields
	}
}
