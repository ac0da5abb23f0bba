/*
 * Weapon special move whose start plays the special move animation once per use, with execute and
 * finish forwarding to the hit collider. The base start runs on every call, but m_actionStarted
 * blocks repeated animation triggers until FinishSpecialMoveAction resets the charge and clears
 * the flag.
 */
using UnityEngine;
using Branevia.SuperstarSoccer;
using Branevia.SuperstarSoccer.Balance;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    /// <summary>
    /// handles Weapon-type special move.
    /// animations should be like TackleMechanic, with startup, loop and execute
    /// </summary>

    public class WeaponSpecialMove : SpecialMove
    {
        /// <summary>
        /// Set after the first start and cleared only in FinishSpecialMoveAction.
        /// </summary>
        private bool m_actionStarted;

        public override void StartSpecialMoveAction(Component p_triggerActor = null)
        {
            base.StartSpecialMoveAction(p_triggerActor);

            if (m_actionStarted)
            {
                return;
            }

            Actor.PlayerAnimation.HandleSpecialMoveAction();
            m_actionStarted = true;
        }

        public override void ExecuteSpecialMoveAction()
        {
            _hitCollider.Execute();
        }

        public override void FinishSpecialMoveAction()
        {
            _hitCollider.Finish();
            ResetCharge();
            m_actionStarted = false;
        }
    }
}
