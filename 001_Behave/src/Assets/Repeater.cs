/*
 * Repeater decorator node with no settings of its own. Its constructors pass straight to
 * DecoratorComponent, and Description gives the user-facing text on how the control input decides
 * between repeating and returning the child's result.
 */
using ProtoBuf;
namespace Behave.Assets
{
	[ProtoContract(Name = @"Repeater")]
	internal partial class Repeater
	: DecoratorComponent
	{ 
		internal Repeater() : base() { }
		
		public Repeater(Tree tree)
		: base(tree)
		{
		}
		
		public Repeater(Repeater original, Tree tree)
		: base(original, tree)
		{
		}

		public override string Description
		{
			get
			{
				return 
@"Repeaters are evaluated when their child connection returns Success or Failure.

Each evaluation, the repeater ticks its control input and if the result is Success, in stead of (in case of Failure) returning the tick result from its child connection, it resets and returns Running itself.

Control tick resulting in Running has the same effect as Success - only the control input is not reset.

If the control of the repeater is instant, repetition will be immediate. This carries the danger of an infinite loop.";
			}
		}
	}
}
