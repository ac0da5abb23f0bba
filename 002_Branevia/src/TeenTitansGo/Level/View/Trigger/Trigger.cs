/*
 * Base for components that run a list of TriggerAction items. Subclasses decide when by calling
 * Activate: the parameterless form runs the main list under the OnlyOnce guard, while the list
 * form runs any other list.
 */
using System.Collections.Generic;
using Branevia.TeenTitansGo.Level.View.Action;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Trigger
{
    /// <summary>
    /// Base class for every trigger: runs its actions when activated.
    /// </summary>
    public abstract class Trigger : MonoBehaviour
    {
        [SerializeField]
        private bool OnlyOnce;
        [SerializeField]
        private List<TriggerAction> Actions;

        /// <summary>
        /// Set by the first parameterless Activate; with OnlyOnce on, it blocks every later call.
        /// </summary>
        protected bool m_hasTriggeredAlready;

        protected virtual void Awake()
        {
            if (Actions == null)
            {
                Actions = new List<TriggerAction>();
            }
        }

        /// <summary>
        /// Runs the given actions in order, with no OnlyOnce check.
        /// </summary>
        protected void Activate(List<TriggerAction> p_action)
        {
            foreach (TriggerAction action in p_action)
            {
                action.Trigger();
            }
        }

        protected void Activate()
        {
            if (OnlyOnce && m_hasTriggeredAlready)
            {
                return;
            }

            m_hasTriggeredAlready = true;
            Activate(Actions);
        }
    }
}
