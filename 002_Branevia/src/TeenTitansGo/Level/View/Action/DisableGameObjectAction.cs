/*
 * Deactivates or destroys a list of GameObjects when triggered. With no list assigned, it
 * deactivates its own GameObject instead.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class DisableGameObjectAction : TriggerAction
    {
        [SerializeField]
        private List<GameObject> m_targets;
        [SerializeField]
        private bool m_destroy;
        [SerializeField]
        private float m_destroyDelay;

        public override void Action()
        {
            if (m_targets == null)
            {
                this.gameObject.SetActive(false);
            }
            else
            {
                foreach (GameObject target in m_targets)
                {
                    if (m_destroy)
                    {
                        // Each target is removed after m_destroyDelay seconds. In destroy mode,
                        // targets stay active until the destroy happens.
                        Destroy(target, m_destroyDelay);
                    }
                    else
                    {
                        target.SetActive(false);
                    }
                }
            }
        }
    }
}
