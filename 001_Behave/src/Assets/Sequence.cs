/*
 * Sequence flow node with no settings of its own. Its constructors pass through to
 * OutputComponent, and Description tells users how children run left to right until one returns
 * Failure.
 */
using ProtoBuf;
namespace Behave.Assets
{
	[ProtoContract(Name = @"Sequence")]
	internal partial class Sequence
	: OutputComponent
	{ 
		internal Sequence() : base() { }
		
		public Sequence(Tree tree)
		: base(tree)
		{
		}
		
		public Sequence(Sequence original, Tree tree)
		: base(original, tree)
		{
		}
		
		public override string Description
		{
			get
			{
				return 
@"Sequences tick each of their children one at a time from left to right. If a child returns Failure, so does the Sequence, but if it returns Success, the Sequence will move on to the next child in line and return Running.

If a child returns Running, so does the Sequence and that same child will be ticked again next time the Sequence is ticked.

Once the Sequence reaches the end of its child list, it returns Success and resets its child index - meaning the first child in the line will be ticked on the next tick of the Sequence.";
			}
		}
	}
}
