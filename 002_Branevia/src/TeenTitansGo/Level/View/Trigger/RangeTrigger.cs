/*
 * Checks the distance between two transforms each frame. It runs NearActions when the distance
 * drops to the range or below, and the main actions when it rises above the range again.
 */
using System.Collections.Generic;
using Branevia.TeenTitansGo.Level.View.Action;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Trigger
{
    public class RangeTrigger : Trigger
    {
        [SerializeField]
        private List<TriggerAction> NearActions;
        [SerializeField]
        private float m_range;
        [SerializeField]
        private Transform m_source;
        [SerializeField]
        private Transform m_target;

        private bool m_near;

        private void Update()
        {
            float distance = Vector3.Distance(m_source.position, m_target.position);

            // m_near starts false, so a first frame that is already far fires nothing, and each
            // crossing fires only once.
            if (m_near && distance > m_range)
            {
                m_near = false;
                Activate();
            }

            if (!m_near && distance <= m_range)
            {
                m_near = true;
                // The near actions bypass OnlyOnce.
                Activate(NearActions);
            }
        }
    }
}
