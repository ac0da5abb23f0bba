/*
 * A Writer is a tree component that holds a target Record and a float value to assign to it.
 * Copies keep both values. The component counts as valid only once a target is set.
 */
using UnityEngine;
using ProtoBuf;

namespace Behave.Assets
{
    // Writers are responsible for writing the value to a target record for a given collection.
    [ProtoContract(Name="Writer")]
    [RequiresRecords]
    internal class Writer : Component
    {
		[ProtoMember(1, Name="Target", AsReference=true)] internal Record m_Target = null;
		[ProtoMember(2, Name="Value")] internal float m_Value = 0.0f;

		internal Writer() { }
        public Writer(Tree tree) : base(tree)
        {
        }
        public Writer(Writer original, Tree tree) : base(original, tree)
        {
			m_Target = original.Target;
			m_Value = original.Value;
        }
        // Properties
		public Record Target { get { return m_Target; } set { if (value == m_Target) { return; } m_Target = value; IsDirty = true; } }
        public float Value { get { return m_Value; } set { if (value == m_Value) { return; } m_Value = value; IsDirty = true; } }
		public override bool Valid { get { return (m_Target != null); } }
		public override bool ReplaceReferences(Asset original, Asset replacement)
		{
			// Returns false when original is null, does not match the target, or the replacement
			// is not a Record. A null replacement is allowed and clears the target. It goes
			// through Target's setter, so the change marks the component dirty.
			if ((original == null) || (Target != original) || ((replacement != null) && !(replacement is Record)))
			{
				return false;
			}
			Target = (Record)replacement;
			return true;
		}

        // Descriptions
		public override string Description 
		{
			get
			{
                return "When a Writer is ticked, the specified value will be assigned to the target record for the currently set collection and Success is returned.\n\nIf no collection is set or the collection fails to set the value of the record, Failure is returned.";
			}
		}
    }
}
