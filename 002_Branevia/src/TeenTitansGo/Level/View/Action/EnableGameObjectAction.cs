/*
 * Activates every GameObject in m_targets when triggered. Unlike the disable action, it has no
 * fallback to its own object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class EnableGameObjectAction : TriggerAction
    {
        [SerializeField]
        private List<GameObject> m_targets;

        public override void Action()
        {
            foreach (GameObject target in m_targets)
            {
                target.SetActive(true);
            }
        }
    }
}
