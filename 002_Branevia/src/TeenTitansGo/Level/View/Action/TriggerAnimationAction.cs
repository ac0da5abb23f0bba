/*
 * Sets a named bool parameter to m_valueToSet on each listed Animator. Null entries are skipped,
 * and a disabled Animator is enabled first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class TriggerAnimationAction : TriggerAction
    {
        [SerializeField]
        private string m_animationTrigger;
        [SerializeField]
        private List<Animator> m_animations;
        [SerializeField]
        private bool m_valueToSet = true;

        public override void Action()
        {
            foreach (Animator animator in m_animations)
            {
                if (animator == null)
                {
                    continue;
                }

                if (!animator.enabled)
                {
                    // An Animator that was switched off is turned back on here and stays enabled
                    // after the action.
                    animator.enabled = true;
                }

                animator.logWarnings = false;
                animator.SetBool(m_animationTrigger, m_valueToSet);
            }
        }
    }
}
