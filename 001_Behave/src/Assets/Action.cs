/*
 * Holds an Action node's name and its string and float parameters, marks the asset dirty whenever
 * one of them changes, and serializes the three fields with ProtoBuf.
 */
using System;
using System.ComponentModel;
using System.Linq;
using ProtoBuf;

namespace Behave.Assets
{
	[ProtoContract (Name = @"Action")]
	class Action: Component
	{
		public string Name
		{
			get { return m_Name; }
			set {
				// The check compares the raw value before CleanName runs, so assigning a value
				// that CleanName turns into the current name still sets IsDirty.
				if (m_Name == value)
					return;
				m_Name = Library.CleanName (value);
				IsDirty = true;
			}
		}
		public string StringParameter
		{
			get { return m_StringParameter; }
			set {
				if (m_StringParameter == value)
					return;
				m_StringParameter = value;
				IsDirty = true;
			}
		}
		public float FloatParameter
		{
			get { return m_FloatParameter; }
			set {
				// Float == is false for NaN, so assigning NaN marks the action dirty every time.
				if (m_FloatParameter == value)
					return;
				m_FloatParameter = value;
				IsDirty = true;
			}
		}
		public override string Description
		{
			get { return "When Actions are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is define, the default Tick method defined in IAgent is used and if a forward is set up then that is used in stead. The Action id and its parameters will be given in this call (if applicable) and whatever value is returned from the tick method, will be returned from the Actor node.\n\nThe name of the Action can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Actions."; }}
		/// <summary>
		/// Leaves the field defaults in place: name "NewAction", an empty string parameter and a
		/// float parameter of 0.
		/// </summary>
		internal Action() { }
		public Action(Tree tree):
			base(tree)
		{}
		public Action (Action original, Tree tree):
			base (original, tree)
		{
			// By this point the base constructor has already added the copy to the tree and
			// duplicated the parameters, so only the Action fields remain to copy.
			m_Name = original.m_Name;
			m_StringParameter = original.m_StringParameter;
			m_FloatParameter = original.m_FloatParameter;
		}
		/// <summary>
		/// The ProtoMember numbers 1 to 3 are the field numbers written to stored data, so
		/// renumbering them stops existing files from reading back into these fields.
		/// </summary>
		[ProtoMember (1, Name = @"Name")]
		internal string m_Name = "NewAction";
		[ProtoMember (2, Name = @"StringParameter")]
		internal string m_StringParameter = string.Empty;
		[ProtoMember (3, Name = @"FloatParameter")]
		internal float m_FloatParameter;
	}
}
