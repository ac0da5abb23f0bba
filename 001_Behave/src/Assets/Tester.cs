/*
 * Describes a node that compares a record's value with a constant. It holds the target record, a
 * comparison type, the value to compare against and a precision. Each setter marks the node dirty
 * only on a change. The copy constructor carries all four over, and the copy refers to the same
 * Record object. The node is valid only with a target, and ReplaceReferences retargets it when the
 * record is replaced.
 */
using System;
using UnityEngine;
using Behave;
using ProtoBuf; 

namespace Behave.Assets
{ 
    [RequiresRecords]
	[ProtoContract(Name = @"Tester")]
	internal partial class Tester
	: Component
	{ 
		[ProtoMember(1, Name = @"Target", AsReference = true)]
		internal Record m_Target;

		[ProtoMember(2, Name = @"Type")]
		internal TesterType m_Type;

		[ProtoMember(3, Name = @"Value")]
		internal float m_Value = 0.0f;

		[ProtoMember(4, Name = @"Precision")]
		internal int m_Precision = 0;

		internal Tester() : base() { }

		public Tester(Tree tree)
		: base(tree)
		{
		}
		
		public Tester(Tester original, Tree tree)
		: base(original, tree)
		{
			// The target is shared with the original, not copied.
			m_Target = original.Target;
			m_Type = original.Type;
			m_Value = original.Value;
			m_Precision = original.Precision;
		}

		public Record Target
		{
            get { return m_Target; }
			set 
			{
				if(value == m_Target) return;
				m_Target = value;
				IsDirty = true;
			}
		}

		public TesterType Type
		{
			get { return m_Type; } 
			set
			{
				if(value == m_Type) return;
				m_Type = value;
				IsDirty = true;
			} 
		}
        
        public float Value
        {
            get { return m_Value; }
            set
            {
				 if(value == m_Value) return;
                m_Value = value;
                IsDirty = true;
            }
        }

        public int Precision
        {
            get { return m_Precision; }
            set
            {
                if (value == m_Precision) return;
                m_Precision = value;
                IsDirty = true;
            }
        }

		public override bool Valid
		{
			get { return m_Target != null; }
		}

		public override bool ReplaceReferences(Asset original, Asset replacement)
		{
			// Acts only when the current target is the original and the replacement is null or a
			// Record. A null replacement leaves the tester invalid.
			if(original == null || Target != original || (replacement != null && !(replacement is Record))) return false;
            Target = replacement as Record; 
			return true;
		} 
		
		public override string Description
		{
			get
			{
				return
@"When ticked, a Tester will read the value of the target record from the currently set collection and run the comparison dictated by the Tester type against the provided value.

If the comparison is positive, Success is returned - otherwise, or if the collection fails to provide the record value or is not set at all, Failure is returned.";
			}
		}

	}
}
