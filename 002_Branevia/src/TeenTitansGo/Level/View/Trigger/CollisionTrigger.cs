/*
 * Fires the trigger's actions when a collider on a masked layer enters this object's trigger
 * collider, and fires ExitActions when such a collider leaves.
 */
using System.Collections.Generic;
using Branevia.TeenTitansGo.Level.View.Action;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Trigger
{
    [RequireComponent(typeof(Collider))]
    public class CollisionTrigger : Trigger
    {
        [SerializeField]
        private List<TriggerAction> ExitActions;
        [SerializeField]
        private LayerMask m_collisionMask;

        private void Start()
        {
            // This only logs an error when the object is not on the layer named Triggers; setup
            // carries on anyway.
            if (this.gameObject.layer != LayerMask.NameToLayer("Triggers"))
            {
                Debug.LogError("Remember to put the gameobject in the right layer!!!");
            }
        }

        private void OnTriggerEnter(Collider p_collider)
        {
            // For example, layer 3 gives bit 8, and the collider counts only if that bit is set in
            // the mask.
            if (((1 << p_collider.gameObject.layer) & m_collisionMask.value) != 0)
            {
                Activate();
            }
        }

        private void OnTriggerExit(Collider p_collider)
        {
            if (((1 << p_collider.gameObject.layer) & m_collisionMask.value) != 0)
            {
                // Exit uses the list form of Activate, so OnlyOnce does not apply to ExitActions.
                Activate(ExitActions);
            }
        }
    }
}
