/*
 * Extends StunOnActionSpecialMove: execute enables the hit collider and an animator override, and
 * while the move is active each frame scales the model root, the colliders child and the hit
 * collider by ActiveScale and blocks the actor from entering the goal. On finish it undoes the
 * collider and animator and starts a coroutine that eases the size back to normal.
 */
using System.Collections;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{

    public class JakeSpecialMove : StunOnActionSpecialMove
    {
        #region UI Members
        
        [Header("Config")] public AnimatorOverrideController SpecialAnimatorOverride;

        [Header("Mechanics")] public AnimatorOverrideMechanic AnimatorOverride;
        [Header("Jake")] public float ActiveScale;

        #endregion

        #region Private Fields
        
        private Transform m_colliders;

        #endregion
        
        protected override void CustomExecute()
        {
            base.CustomExecute();

            _hitCollider.Execute(false);

            AnimatorOverride.OverrideController = SpecialAnimatorOverride;
            AnimatorOverride.Execute(false);
            
            if (m_colliders == null)
            {
                // The child named colliders is looked up once and cached for later runs.
                m_colliders = Actor.transform.Find("colliders");
            }
        }
        
        protected override void CustomUpdate()
        {
            if (IsSpecialMoveActive)
            {
                m_colliders.localScale = Vector3.one * ActiveScale;
                Actor.ModelInfo.Root.localScale = Vector3.one * ActiveScale;
                _hitCollider.transform.localScale = Vector3.one * ActiveScale;

                if (Actor.CanEnterGoal)
                {
                    Actor.CanEnterGoal = false;
                }
            }
        }

        private System.Collections.IEnumerator ResizeRoutine()
        {
            // Each frame lerps by deltaTime toward size 1 until x drops below 1.1, then snaps to
            // exactly 1 and allows goal entry again.
            while (Actor.ModelInfo.Root.localScale.x >= 1.1f)
            {
                Vector3 currentScale = Vector3.Lerp(Actor.ModelInfo.Root.localScale, Vector3.one, Time.deltaTime);
                m_colliders.localScale = Actor.ModelInfo.Root.localScale = currentScale;
                // Maps the current size from 1..ActiveScale to 0..1; e.g. ActiveScale 3 at size 2
                // gives 0.5.
                Actor.PlayerAnimation.SpecialMoveFactor = Mathf.InverseLerp(1.0f, ActiveScale, currentScale.y);
                yield return null;
            }
            m_colliders.localScale = Actor.ModelInfo.Root.localScale = Vector3.one;
            Actor.PlayerAnimation.SpecialMoveFactor = 0.0f;
            Actor.CanEnterGoal = true;
        }

        protected override void CustomFinish()
        {
            base.CustomFinish();

            _hitCollider.Finish();
            AnimatorOverride.Finish();

            StartCoroutine(ResizeRoutine());
        }
    }
}
