/*
 * Selector flow node with no settings of its own. Its constructors pass through to
 * OutputComponent, and Description tells users how children are tried left to right until one
 * returns Success.
 */
using ProtoBuf;
namespace Behave.Assets
{
	[ProtoContract(Name = @"Selector")]
	internal partial class Selector
	: OutputComponent
	{
		internal Selector() : base() { }
		
		public Selector(Tree tree)
		: base(tree)
		{
		}
		
		public Selector(Selector original, Tree tree)
		: base(original, tree)
		{
		}

		public override string Description
		{
			get
			{
				return 
@"Selectors tick each of their children one at a time from left to right. If a child returns Success, so does the Selector, but if it returns Failure, the Selector will move on to the next child in line and return Running.

If a child returns Running, so does the Selector and that same child will be ticked again next time the Selector is ticked.

Once the Selector reaches the end of its child list, it returns Failure and resets its child index - meaning the first child in the line will be ticked on the next tick of the Selector.";
			}
		}
	}
}
