/*
 * Modules can be destroyed and expose a signal that reports their destruction.
 */
using Branevia.Engine.Events;
using Branevia.Module.Signals;

namespace Branevia.Module
{
    public interface IModule : IDestructable
    {
        ModuleDestroyedSignal OnDestroySignal { get; }
    }
}
