/*
 * Builds the ITargetSelector matching SelectorType, passing it OwnTransform. Any other type throws
 * ArgumentOutOfRangeException.
 */
namespace Branevia.Module.Utilities
{
    public static class TargetSelectorFactory
    {
		public static ITargetSelector GetSelector(TargetSelectorParams p_params)
		{
			switch (p_params.SelectorType)
			{
				case TargetSelectorType.Closest:
					return new TargetSelectorClosest(p_params.OwnTransform);

				case TargetSelectorType.ClosestWithAngle:
					return new TargetSelectorClosestWithAngle(p_params.OwnTransform);

				default:
					throw new System.ArgumentOutOfRangeException("p_params");
			}
		}
    }
}
