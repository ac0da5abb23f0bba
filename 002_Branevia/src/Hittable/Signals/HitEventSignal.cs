using Branevia.Utilities;

namespace Branevia.Hittable.Signals
{
	/// <summary>
	/// Invoked when the Hittable was hit
	/// </summary>
	public class HitEventSignal : BraneviaSignal<AttackData>
	{
	}
}
