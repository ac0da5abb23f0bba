/*
 * Triggers one action that RandomTools picks from m_actions, acting as a random branch between
 * alternative action chains.
 */
using System.Collections.Generic;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class SelectRandomAction : TriggerAction
    {
        [SerializeField]
        private List<TriggerAction> m_actions;

        public override void Action()
        {
            RandomTools.GetRandomItem<TriggerAction>(m_actions, null).Trigger();
        }
    }
}
