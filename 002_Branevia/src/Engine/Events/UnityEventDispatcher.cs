/*
 * Per-frame and teardown hub: one MonoBehaviour passes its Unity Update on to registered
 * updatables through one signal, and calls each registered Destroy when it is itself destroyed.
 */
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.Engine.Events
{
    /// <summary>
    /// Concrete class of a GameEventDispatcher used by Unity.
    /// </summary>
    public class UnityEventDispatcher : MonoBehaviour, IEngineEventDispatcher
    {
        private static UnityEventDispatcher m_instance;

        private BraneviaSignal m_updateSignal;
        private BraneviaSignal m_destroySignal;

        public UnityEventDispatcher()
        {
            m_updateSignal = new BraneviaSignal();
            m_destroySignal = new BraneviaSignal();
        }

        public static UnityEventDispatcher Instance
        {
            get
            {
                return m_instance;
            }
        }


        void Awake()
        {
            // A second dispatcher removes only its own component. Its OnDestroy still runs
            // OnDestruction on its own signals, but it leaves the instance alone.
            if (m_instance != null)
            {
                Destroy(this);
                return;
            }

            m_instance = this;
        }

        void OnDestroy()
        {
            OnDestruction();

            if (m_instance == this)
            {
                m_instance = null;
            }
        }


        //The root call of the update call, dispatch all Update calls for IUpdatable members
        private void Update()
        {
            m_updateSignal.Dispatch();
        }


        /// <summary>
        /// Every listener is hooked for destruction. Those that also implement IUpdatable are
        /// called each frame from Update until they are unregistered.
        /// </summary>
        public void Register(IDestructable p_listener)
        {
            m_destroySignal.AddListener(p_listener.Destroy);

            if (p_listener is IUpdatable)
            {
                IUpdatable updatable = (IUpdatable)p_listener;
                m_updateSignal.AddListener(updatable.Update);
            }
        }

        public void Unregister(IDestructable p_listener)
        {
            m_destroySignal.RemoveListener(p_listener.Destroy);

            if (p_listener is IUpdatable)
            {
                IUpdatable updatable = (IUpdatable)p_listener;
                m_updateSignal.RemoveListener(updatable.Update);
            }
        }
        public void OnDestruction()
        {
            // Destroy listeners are notified before both signals are passed to
            // ClearInvocationList.
            m_destroySignal.Dispatch();

            EventUtilities.ClearInvocationList("m_listener", m_destroySignal);
            EventUtilities.ClearInvocationList("m_listener", m_updateSignal);
        }
    }
}
