/*
 * Trigger collider on a special-move character that hands what it touches to the owner's special
 * move mechanic. SpecialMove activates its GameObject after the intro and toggles the component's
 * enabled flag to gate charging. OnEnable and OnDisable copy that flag onto the collider, so only
 * an enabled trigger reacts.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics {
    public class SpecialMoveActionTrigger : ActorComponent<CharacterActor> {
        private Collider m_collider;

        private void Awake () {
            m_collider = GetComponent<Collider>();
            // Starts hidden; SpecialMove.ExecuteRoutine activates it once the intro ends, and
            // CustomFinish hides it again.
            gameObject.SetActive(false);
        }

        private void OnEnable () {
            if (m_collider != null) {
                m_collider.enabled = true;
            }
        }

        private void OnDisable () {
            if(m_collider != null) {
                m_collider.enabled = false;
            }
        }

        private void OnTriggerEnter ( Collider p_other ) {
            // Only the local owner resolves hits. A character is chosen only if it can be stunned
            // by this model's special action; otherwise a Hazard above the other collider is used.
            if (Actor.IsLocal) {
                var victimActor = p_other.GetComponentInParent<CharacterActor>();
                var victimHazard = p_other.GetComponentInParent<Hazard>();
                
                if (victimActor != null && victimActor.Mechanics.StunMechanic.IsStunnableBy(Actor, StunVulnerability.GetSpecialAction(Actor.Model))) {
                    Actor.Mechanics.SpecialMoveMechanic.StartSpecialMoveAction(victimActor);
                }
                else if( victimHazard != null ) {
                    Actor.Mechanics.SpecialMoveMechanic.StartSpecialMoveAction(victimHazard);
                }

                // Runs even when nothing matched, so the trigger reacts once and stays off until
                // something sets enabled again, such as the charge-up in SpecialMove.Update.
                enabled = false;
            }
        }
    }
}
