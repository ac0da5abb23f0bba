/*
 * Contract for objects that hand out an engine event dispatcher.
 */
namespace Branevia.Engine.Events
{
    public interface IDispatcherFactory
    {
        IEngineEventDispatcher GetEventDispatcher();
    }
}
