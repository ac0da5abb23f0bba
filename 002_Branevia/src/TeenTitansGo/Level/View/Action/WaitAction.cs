/*
 * Runs its listed actions in order after m_delay seconds, using Unity's Invoke to call Activate by
 * name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class WaitAction : TriggerAction
    {
        [SerializeField]
        private List<TriggerAction> m_actions;
        [SerializeField]
        private float m_delay;

        public override void Action()
        {
            // The string must match the Activate method's name, so renaming that method means
            // changing this string too.
            Invoke("Activate", m_delay);
        }

        private void Activate()
        {
            foreach (TriggerAction action in m_actions)
            {
                action.Trigger();
            }
        }
    }
}
