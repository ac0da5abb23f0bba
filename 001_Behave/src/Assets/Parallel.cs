/*
 * Stores the settings of a Parallel flow node: how each child's result counts as done, and whether
 * one or all done children end the node. Both settings are protobuf fields. Their setters skip
 * equal values and otherwise mark the asset dirty. The copy constructor carries both settings over
 * to a node built for another tree. Description holds the text shown to users.
 */
using UnityEngine;
using ProtoBuf;

namespace Behave.Assets
{
	[ProtoContract(Name = @"Parallel")]
	internal partial class Parallel
	: OutputComponent
	{
		
		/// <summary>
		/// New instances start with All, so the node keeps running until every child output is
		/// done.
		/// </summary>
		[ProtoMember(1, Name = @"ComponentCompletion")]
		internal ComponentCompletionType m_ComponentCompletion = ComponentCompletionType.All;
		
		/// <summary>
		/// No initializer, so this starts at the enum's zero value.
		/// </summary>
		[ProtoMember(2, Name = @"ChildCompletion")]
		internal ChildCompletionType m_ChildCompletion;

		//Protbuf only
		internal Parallel() : base() { }

		public Parallel(Tree tree)
		: base(tree)
		{
			
		}

		/// <summary>
		/// The base constructor copies the shared component state, and the two completion settings
		/// are copied here.
		/// </summary>
		public Parallel(Parallel original, Tree tree)
		: base(original, tree)
		{
			m_ComponentCompletion = original.m_ComponentCompletion;
			m_ChildCompletion = original.m_ChildCompletion;
		}

		public ComponentCompletionType ComponentCompletion 
		{
            get { return m_ComponentCompletion; }
			set 
			{
				// Assigning the current value returns early, so the asset is not marked dirty.
				if(m_ComponentCompletion == value) return;
				m_ComponentCompletion = value;
				IsDirty = true;
			}
		}

		public ChildCompletionType ChildCompletion 
		{
            get { return m_ChildCompletion; }
			set 
			{
				// The same rule as ComponentCompletion: only a real change sets IsDirty.
				if(m_ChildCompletion == value) return;
				m_ChildCompletion = value;
				IsDirty = true;
			}
		}

		public override string Description
		{
			get
			{
				return
@"Unlike other flow control nodes, the Parallel node can tick multiple of its children when it itself is ticked.

The order in which the children are ticked is left to right.

When a Parallel component returns non-Running depends entirely on ""Child completion"" and ""Component completion"" settings.

The child completion parameter determines how child return values are handled.
 - If set to SuccessOrFailure, a child output is marked as ""done"" whenever that child returns success or failure.
 - If set to Success, only a return value of Success will result in that child output getting the ""done"" stamp. A return of Failure will result in the Parallel component returning Failure after having ticked all children.
 - The Failure setting works the same way - only with a return of Failure being required. It is equivalent to the Success setting with all children nodes set to be inverted.

The component completion parameter determines when the Parallel node returns Success.
 - If set to One, the Parallel component will return Success at the end of the first tick where one child output has been marked as ""done"".
 - If it is set to All, the Parallel component will continue running until all children have been marked as ""done"".

Note that the Parallel node checks for failure before it checks for completion. So with component completion set to One and child completion set to Success, if the first child returns Success and the other Failure on the same tick, the Parallel will return Failure.

Until the Parallel node can return either Success or Failure, each tick on it will result in Running.";
			}
		}
	}
}
