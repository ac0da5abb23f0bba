/*
 * Returns the single UnityEventDispatcher, and creates it on a new controller-parented GameObject
 * when none exists.
 */
using UnityEngine;
using Branevia.Engine.Unity;

namespace Branevia.Engine.Events
{
    /// <summary>
    /// Concrete factory for getting a dispatcher used by Unity.
    /// </summary>
    public class UnityDispatcherFactory : IDispatcherFactory
    {
        public IEngineEventDispatcher GetEventDispatcher()
        {
            if (UnityEventDispatcher.Instance != null)
            {
                return UnityEventDispatcher.Instance;
            }

            var go = GameObjectFactory.CreateEmptyGameObject("EventDispatcher", GameObjectFactory.Type.Controller);
            go.AddComponent<UnityEventDispatcher>();

            // AddComponent runs Awake at once, which sets Instance, so this returns the new
            // component.
            return UnityEventDispatcher.Instance;
        }
    }
}
