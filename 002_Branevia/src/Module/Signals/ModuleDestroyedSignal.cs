/*
 * Signal whose dispatches carry an IModule payload, built on BraneviaSignal.
 */
using Branevia.Utilities;

namespace Branevia.Module.Signals
{
	public class ModuleDestroyedSignal : BraneviaSignal<IModule>
	{
	}
}
