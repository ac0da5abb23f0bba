using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    /// <summary>
    /// Mechanic that controls the actions of the dribble.
    /// </summary>
    public class Dribble : ThreeStepMechanic
    {
        #region UI Members
        
        /// <summary>
        /// Whether to face the dribble direction
        /// </summary>
        public bool FaceDirection = true;

        #endregion

        #region Fields

        /// <summary>
        /// Stays zero unless SetDirection is called, in which case the movement direction is used
        /// instead.
        /// </summary>
        protected Vector3 m_direction = Vector3.zero;

        #endregion

        #region Methods

        /// <summary>
        /// Sets the direction of this dribble.
        /// </summary>
        /// <param name="p_direction">The new direction of the dribble.</param>
        public void SetDirection(Vector3 p_direction)
        {
            m_direction = p_direction;
        }

        #endregion

        protected override void CustomExecute()
        {
            // Stores the routine in m_executeRoutine.
            m_executeRoutine = StartCoroutine(ExecuteRoutine());
        }
        
        private System.Collections.IEnumerator ExecuteRoutine()
        {
            Actor.CurrentAction = CharacterAction.DribbleIntro;
            // Flattened so the dribble stays on the ground plane; an explicit direction set with
            // SetDirection replaces it unchanged.
            Vector3 direction = Actor.MovementDirection.normalized;
            direction.y = 0;
            if (m_direction != Vector3.zero)
            {
                direction = m_direction;
            }
            if (FaceDirection)
            {
                Actor.PlayerAnimation.FaceDirection(direction, true);
            }
            Signals.Gameplay.OnDribbleBegin.Dispatch(Actor, direction);
            
            // Input movement is held for the whole dribble and only released in CustomFinish.
            HoldMovement.Execute(false);
            
            TimeAnimation.Speed = _introAnimationSpeed;
            // The intro speed must be set before Execute, since Execute applies it straight away.
            TimeAnimation.Execute(false);
            Actor.PlayerAnimation.HandleDribble();
         
            // Waits for the intro clip's ExecuteAction event, not a timer, so the phase change
            // follows the animation.
            while (!ReceivedEvent(AnimationEventTypes.ExecuteAction))
            {
                yield return null;
            }
            
            Actor.CurrentAction = CharacterAction.DribbleActive;
            CustomActivate();

            // Models with the new dribble skip the scripted move.
            if (!Actor.ModelInfo.HasNewDribble)
            {
                MoveMechanic.Direction = direction;
                MoveMechanic.Duration = ActiveDuration;
                MoveMechanic.Distance = Distance;
                MoveMechanic.Execute(false);
            }

            // Finish resets the speed to 1, then Execute applies the active-phase speed.
            TimeAnimation.Finish();
            TimeAnimation.Speed = _activeAnimationSpeed;
            TimeAnimation.Execute(false);

            if (HasLoopedAnimation)
            {
                Loop.Duration = _loopDuration;
                Loop.Execute(false);
            }
            
            // The active phase ends on the FinishAction animation event.
            while (!ReceivedEvent(AnimationEventTypes.FinishAction))
            {
                yield return null;
            }
            
            Actor.CurrentAction = CharacterAction.DribbleRecovery;
            // Deactivating before the recovery clip means the stun window covers only the active
            // phase.
            CustomDeactivate();
            MoveMechanic.Finish();
            TimeAnimation.Finish();
            TimeAnimation.Speed = _recoveryAnimationSpeed;
            TimeAnimation.Execute(false);
        }

        /// <summary>
        /// This method is called when the dribble has successfully finished.
        /// It needs to cancel the rest of the mechanic execution in order to return to the player through the animation event system.
        /// </summary>
        public void OnSuccess()
        {
            // Set OnFinishEvent to None, to prevent the MoveMechanic from stopping.
            MoveMechanic.OnFinishEvent = AnimationEventTypes.None;
            // FinishMechanic with source None passes the Dribble filter, so this ends the mechanic
            // through Finish.
            Actor.PlayerAnimation.DispatchAnimationEvent(AnimationEventTypes.FinishMechanic, CharacterAction.None);
            Actor.PlayerAnimation.HandleSuccess();
            
            Signals.Gameplay.OnDribbleSuccess.Dispatch(Actor);
        }
        
        /// <summary>
        /// Virtual method that contains custom code for activate.
        /// </summary>
        protected virtual void CustomActivate()
        {
            IsActive = true;
        }

        /// <summary>
        /// Virtual method that contains custom code for deactivate.
        /// </summary>
        protected virtual void CustomDeactivate()
        {
            IsActive = false;
        }

        protected override void CustomHandleAnimationEvent(AnimationEventTypes p_eventType, CharacterAction p_eventSource)
        {
            // Events from other actions are ignored so a different move's animation cannot end the
            // dribble.
            if (p_eventSource == CharacterAction.None ||
                p_eventSource == CharacterAction.DribbleIntro ||
                p_eventSource == CharacterAction.DribbleActive ||
                p_eventSource == CharacterAction.DribbleRecovery)
            {
                switch (p_eventType)
                {
                    case AnimationEventTypes.FinishMechanic:
                        Finish();
                        break;
                    default:
                        break;
                }
            }
        }

        protected override void CustomFinish()
        {
            // Every sub-mechanic is stopped, whichever phase the dribble was interrupted in.
            CustomDeactivate();
            Loop.Finish();
            TimeAnimation.Finish();
            MoveMechanic.Finish();
            HoldMovement.Finish();
        }
    }
}
