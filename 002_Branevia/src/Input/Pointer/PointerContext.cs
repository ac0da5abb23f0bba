/*
 * Base for one pointer-handling mode, keyed by an enum-like T that names the context. A
 * PointerContextManager calls Init, which binds the manager and creates the priority list, then
 * calls PopulatePriorityList to fill it. OnInputEvent samples the mouse position and routes each
 * event to its own overridable handler. By default, each handler falls back to DefaultCallback,
 * which returns false. The manager calls OnExit on the old context and OnEnter on the new one when
 * it switches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Branevia.Input.Pointer.Presentation;
using System.Collections.ObjectModel;

namespace Branevia.Input.Pointer
{
    /// <summary>
    /// A context handles specific pointer events that occur on the module instances.
    /// Necessary because the pointer may press, release, and perform other processes on
    /// unrelated or multiple pieces of instances.
    /// </summary>
    public abstract class PointerContext<T> : IPointerContext<T> where T : IConvertible
    {
        /// <summary>
        /// Holds ordered tag values: a tag's index is its priority, and PointerModuleComparer puts
        /// lower indexes first. A tag missing from the list sorts last.
        /// </summary>
        protected List<int> m_priority;

        #region Abstract Methods
        /// <summary>
        /// An enum identifying this context.
        /// </summary>
        public abstract T ContextType { get; }

        /// <summary>
        /// Must fill m_priority. The manager calls it right after Init, so the list already exists.
        /// </summary>
        public abstract void PopulatePriorityList();
        #endregion

        protected PointerContext()
        {
            // Currently empty, main context manager relies on inits
        }


        /// <summary>
        /// Manager that controls this context.
        /// </summary>
        protected PointerContextManager<T> Manager { get; private set; }

        /// <summary>
        /// Init must run before this is read, since m_priority is created there.
        /// </summary>
        public ReadOnlyCollection<int> PriorityMapping
        {
            get
            {
                // A read-only view lets the comparer sort by this order without being able to
                // change it.
                return m_priority.AsReadOnly();
            }
        }


        /// <summary>
        /// Overrides should call base so that Manager and the list are set before
        /// PopulatePriorityList runs.
        /// </summary>
        public virtual void Init(PointerContextManager<T> p_parentManager)
        {
            m_priority = new List<int>();
            Manager = p_parentManager;
        }

        #region Abstract Event-Handlers
        public virtual void OnEnter()
        {
        }

        public virtual void OnExit()
        {
        }
        #endregion

        #region Handle Pointer Input Main
        public bool OnInputEvent(PointerInputEvent p_event, PointerInteractionBehaviour p_subject)
        {
            // The position is read at dispatch time rather than carried by the event, so each
            // handler gets the current mouse position with z at 0.
            Vector3 pointerPosition = UnityEngine.Input.mousePosition;
            switch (p_event)
            {
                case PointerInputEvent.Down:
                    return OnPointerDown(p_subject, pointerPosition);
                case PointerInputEvent.Hold:
                    return OnPointerHold(p_subject, pointerPosition);
                case PointerInputEvent.Move:
                    return OnPointerMove(p_subject, pointerPosition);
                case PointerInputEvent.Cancel:
                    return OnPointerCancel(p_subject, pointerPosition);
                case PointerInputEvent.Up:
                    return OnPointerUp(p_subject, pointerPosition);
                // An enum value not listed here logs a warning and reports false.
                default:
                    Debug.LogWarning("Pointer context received an unexpected PointerInputEvent.");
                    return false;
            }
        }

        /// <summary>
        /// Single fallback for every event kind a subclass does not override. p_event tells it
        /// which kind arrived.
        /// </summary>
        protected virtual bool DefaultCallback(PointerInputEvent p_event, PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return false;
        }
        #endregion

        #region Pointer Event Handlers
        protected virtual bool OnPointerDown(PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return DefaultCallback(PointerInputEvent.Down, p_subject, p_position);
        }

        protected virtual bool OnPointerHold(PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return DefaultCallback(PointerInputEvent.Hold, p_subject, p_position);
        }

        protected virtual bool OnPointerMove(PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return DefaultCallback(PointerInputEvent.Move, p_subject, p_position);
        }

        protected virtual bool OnPointerCancel(PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return DefaultCallback(PointerInputEvent.Cancel, p_subject, p_position);
        }

        protected virtual bool OnPointerUp(PointerInteractionBehaviour p_subject, Vector3 p_position)
        {
            return DefaultCallback(PointerInputEvent.Up, p_subject, p_position);
        }
        #endregion
    }
}
