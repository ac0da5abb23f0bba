/*
 * Contract for registering and unregistering destructable listeners, plus a destruction notice.
 */
namespace Branevia.Engine.Events
{
    public interface IEngineEventDispatcher
    {
        void Register(IDestructable p_listener);
        void Unregister(IDestructable p_listener);
        void OnDestruction();
    }
}
