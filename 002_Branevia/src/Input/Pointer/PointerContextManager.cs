using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Input.Pointer
{
    /// <summary>
    /// Base context manager. Each context manager must implement an enum such
    /// that this class can function properly as a generic parent.
    /// 
    /// The context manager receives any input from the pointer, and stores the current
    /// (and previous) context of the pointer, such that the pointer input
    /// can be handled appropriately.
    /// 
    /// When a new context is applied, OnExit is triggered on the previous and then
    /// OnEnter is triggerd on the new context.
    /// </summary>
    /// <typeparam name="T">The enum for the contexts handled by the Manager (i.e. DefaultPointerContexts for the main pointer).</typeparam>
    public abstract class PointerContextManager<T> where T : IConvertible
    {
        /// <summary>
        /// Keyed by ContextType; the first context registered for a type wins and later duplicates
        /// are ignored with a warning.
        /// </summary>
        protected Dictionary<T, IPointerContext<T>> m_contexts;

        protected IPointerContext<T> m_previousContext;
        protected IPointerContext<T> m_currentContext;
        protected IPointerContext<T> m_nextContext;

        protected PointerContextManager()
        {
            m_contexts = new Dictionary<T, IPointerContext<T>>();
        }

        public IPointerContext<T> CurrentContext
        {
            get { return m_currentContext; }
        }

        public abstract void CreateContexts();

        /// <summary>
        /// Each context is bound to this manager and fills its priority list before any context is
        /// entered.
        /// </summary>
        protected void InitContexts(IPointerContext<T>[] p_contexts, T p_initialContext)
        {
            foreach(IPointerContext<T> context in p_contexts)
            {
                T type = context.ContextType;

                //Store contexts by their key
                if (m_contexts.ContainsKey(type))
                {
                    Debug.LogWarning("[PointerContextManager] Trying to add context with duplicate ContextType " +
                        "(" + type + ")");
                }
                else
                {
                    m_contexts.Add(type, context);

                    //Initialize the context and automatically bind
                    //it to this context manager
                    context.Init(this);
                    context.PopulatePriorityList();
                }
            }

            //Assign the initial context
            m_nextContext = m_contexts[p_initialContext];
            m_previousContext = null;
            m_currentContext = null;
            // Applies the initial context at once, so OnEnter runs while InitContexts is executing
            // and no OnExit is called.
            CheckContextChange();
        }

        /// <summary>
        /// Sets the next context (applied during the next Update cycle) if a valid
        /// context is provided.
        /// </summary>
        public void SetNextContext(T p_contextType)
        {
            if (!m_contexts.ContainsKey(p_contextType))
            {
                Debug.LogWarning("[PointerContextManager] Trying to change to unmanaged ContextType " +
                     "(" + p_contextType + ")");
                return;
            }
            // This is deferred: the switch happens only when CheckContextChange next runs, and a
            // later call before then overwrites it.
            m_nextContext = m_contexts[p_contextType];
        }

        /// <summary>
        /// Forcibly switch to a given context type immediately if a valid context
        /// is provided.
        /// </summary>
        public void ForceChangeContext(T p_contextType)
        {
            if (!m_contexts.ContainsKey(p_contextType))
            {
                Debug.LogWarning("[PointerContextManager] Trying to force change to unmanaged ContextType " +
                     "(" + p_contextType + ")");
                return;
            }
            m_nextContext = m_contexts[p_contextType];
            // Switching to the current context still runs OnExit followed by OnEnter on that same
            // context.
            CheckContextChange();
        }

        /// <summary>
        /// If a next context (incoming context) has been set, the current
        /// context OnExit method is triggered and the incoming context
        /// becomes current and its OnEnter method is triggered.
        /// </summary>
        public void CheckContextChange()
        {
            if (m_nextContext == null)
                return;

            // Previous is recorded before OnExit runs, so handlers can see where the pointer came
            // from.
            m_previousContext = m_currentContext;
            if (m_currentContext != null)
            {
                m_currentContext.OnExit();
            }
            m_currentContext = m_nextContext;
            m_currentContext.OnEnter();
            // Cleared last, so a SetNextContext call made inside OnEnter is lost. A call made
            // inside OnExit is replaced by this switch.
            m_nextContext = null;
        }
    }
}
