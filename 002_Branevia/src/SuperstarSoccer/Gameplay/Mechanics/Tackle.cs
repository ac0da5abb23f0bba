using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using System.Collections;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    /// <summary>
    /// Handles tackle mechanics.
    /// The animation should have the following parts in TIMELINE ORDERED form:
    /// -StartUp
    /// -Loop
    /// -Execute effect
    /// -Ends (the hability ends along with this animation IF the trigger callback isn't called before)
    /// </summary>
    public class Tackle : ThreeStepMechanic
    {
        // By reference
        public TriggerBasedMechanic TriggerMechanic;

        // By value
        public float EffectDuration;//How long the collider is activated for the stun effect
        /// <summary>
        /// Sliding tackle in three steps: intro movement, an active phase with the stun trigger on,
        /// then recovery. It can steal the ball on knockdown or report a near miss.
        /// </summary>
        public bool AutoTarget;//Sets a movement purpose
        public float BallPredictionFactor;//ajust the amount prior to the current ball position for tacklling the ball
        public float FrontTacklePredictionDeadZone;//The amount of degree ABOVE 90 to be considered freefoward flying tackle

        // Internal
        Vector3 m_tackleDirectionOverride;
        CharacterActor m_tackleTargetOverride;
        bool m_wasTackleSuccessful;
        bool m_wasNearBall;

        [Header("Near Miss Info")]
        public float NearMissDistanceThreshold = 3; //distance under which the tackle will be considered a tackle attempt against the player that has the ball. If he isnt stunned upon finish, a near miss signal is thrown

        private float m_rootMotionFactorOverride = 1f;
        private float m_originalRootMotionFactor = 1f;

        /// <summary>
        /// Overrides last until set again; a nonzero direction skips all auto aim in GetDirection,
        /// and the speed multiplier becomes the root motion factor for this tackle.
        /// </summary>
        public void SetTackleModifiers(Vector3 p_direction, CharacterActor p_target, float p_speedMultiplier = 1f)
        {
            m_tackleDirectionOverride = p_direction;
            m_tackleTargetOverride = p_target;
            m_rootMotionFactorOverride = p_speedMultiplier;
        }

        protected override void CustomExecute()
        {
            // Add a signal listener
            OnTackleKnockdown.AddListener(HandleTackleKnockdown);

            // Execute (and finish) the animations and move
            m_executeRoutine = StartCoroutine(ExecuteRoutine());
        }

        private Vector3 GetDirection()
        {
            //Check for working modifiers
            if (m_tackleDirectionOverride != Vector3.zero)
            {
                return m_tackleDirectionOverride;
            }

            // Against a goalkeeper carrier the tackle goes straight ahead with no prediction.
            if (Ball.Instance.Owner != null && Ball.Instance.Owner.Actor.IsGoalKeeper)
            {
                return Actor.transform.forward;
            }

            Vector3 direction = Actor.MovementDirection;

            if (Ball.Instance.Owner != null && AutoTarget)
            {
                CharacterActor target = m_tackleTargetOverride ?? Ball.Instance.Owner.GetComponent<CharacterActor>();
                CharacterMovement targetMovement = target.CharacterMovement;
                Dribble playerDefensive = target.Mechanics.RoleDefensiveMechanic;

                //The Front Tackle is disabled if the player is facing the ball BESIDE/ABOVE 90 degree
                float targetAngleToGoal = Vector3.Angle(direction, target.transform.forward);
                // Prediction is skipped when the player is heading almost straight at the target's
                // facing, within half the dead zone of 180 degrees; with a dead zone of 40, angles
                // over 160 are left as they are.
                if (180 - Mathf.Abs(targetAngleToGoal) > FrontTacklePredictionDeadZone * 0.5f)
                {
                    Vector3 futurePosition;
                    
                    //Works diferent if the Defensive Role is active
                    float predictionTime = IntroDuration + ActiveDuration;
                    if (playerDefensive.IsActive)
                    {
                        futurePosition = target.transform.position + target.transform.forward * playerDefensive.MoveMechanic.Speed * (predictionTime) * BallPredictionFactor;
                    }
                    else
                    {
                        futurePosition = targetMovement.GetFuturePosition(predictionTime * BallPredictionFactor, true);
                    }

                    direction = futurePosition - Actor.transform.position;
                }
            }

            // The direction stays flat so facing and movement ignore height.
            direction.y = 0;
            return direction;
        }

        private IEnumerator ExecuteRoutine()
        {
            // set starting state
            Actor.CurrentAction = CharacterAction.Tackle;

            //Dispatch an input thats can be used for DialogManager Interactions (And player WISTLE-tackle emote)
            Vector3 direction = GetDirection();
            direction.y = 0;

            OnTackleBegin.Dispatch(Actor, direction);

            // member vars
            m_wasTackleSuccessful = false;
            m_wasNearBall = false;

            // face target
            Actor.PlayerAnimation.FaceDirection(direction);

            // freeze movements
            HoldMovement.Execute();

            //Start Movement
            if (!Actor.ModelInfo.HasNewTackle)
            {
                MoveMechanic.Direction = direction;
                MoveMechanic.Duration = IntroDuration;
                // Older tackles blend from the current speed toward Distance / ActiveDuration over
                // the intro; new tackle models move by root motion instead.
                MoveMechanic.StartSpeed = Actor.CharacterMovement.Velocity.magnitude;
                MoveMechanic.TargetSpeed = Distance / ActiveDuration;
                MoveMechanic.Execute();
            }

            // start intro animation
            TimeAnimation.Speed = _introAnimationSpeed;
            
            
            TimeAnimation.Execute();
            // The previous root motion factor is saved here and restored in CustomFinish.
            m_originalRootMotionFactor = Actor.RootMotionFactor;
            Actor.RootMotionFactor = m_rootMotionFactorOverride;
            Actor.PlayerAnimation.HandleTackle();

            // wait until the first event
            while (!ReceivedEvent(AnimationEventTypes.ExecuteAction))
                yield return null;

            CustomActivate();

            //Recycle Movement
            if (!Actor.ModelInfo.HasNewTackle)
            {
                MoveMechanic.Reset();
                MoveMechanic.Direction = direction;
                MoveMechanic.Duration = ActiveDuration;
                MoveMechanic.Distance = Distance;
                MoveMechanic.Execute();
            }

            // play the active animation
            TimeAnimation.Finish();
            TimeAnimation.Speed = _activeAnimationSpeed;
            TimeAnimation.Execute();

            // if set to loop, loop it
            if (HasLoopedAnimation)
            {
                Loop.Duration = _loopDuration;
                Loop.Execute();
            }

            // wait until the end event
            while (!ReceivedEvent(AnimationEventTypes.FinishAction))
            {
                // Latches true once an opposing, non goalkeeper carrier comes within
                // NearMissDistanceThreshold during the active phase.
                m_wasNearBall = m_wasNearBall ||
                    (Ball.Instance.Owner != null
                    && Ball.Instance.Owner.Team != Actor.Team
                    && Vector3.Distance(Ball.Instance.Owner.transform.position, Actor.transform.position) <= NearMissDistanceThreshold
                    && !Ball.Instance.Owner.Actor.IsGoalKeeper);

                yield return null;
            }

            CustomDeactivate();

            //Stop Movement and sliding
            if (!Actor.ModelInfo.HasNewTackle)
                MoveMechanic.Finish();

            // play the end animation
            TimeAnimation.Finish();
            TimeAnimation.Speed = _recoveryAnimationSpeed;
            TimeAnimation.Execute();
        }

        void HandleTackleKnockdown(CharacterActor pStunner, CharacterActor pStunned)
        {
            if (pStunner == Actor)
            {
                if (pStunned.HasBall)
                {
                    // The ball is taken before the manual finish event, since finishing removes
                    // this listener.
                    Ball.Instance.SetOwner(pStunner.BallOwner);
                    m_wasTackleSuccessful = true;

                    // manually send an action event here since finishing the mechanic actually removes the listener we need to correctly end the action
                    MoveMechanic.OnFinishEvent = AnimationEventTypes.None;
                    Actor.PlayerAnimation.DispatchAnimationEvent(AnimationEventTypes.FinishMechanic);
                    Actor.PlayerAnimation.HandleSuccess();
                    OnTackleSuccess.Dispatch(Actor, pStunned);

                }
            }
        }

        protected virtual void CustomActivate()
        {
            //Set's up the stun Type
            StunTrigger stunTrigger = TriggerMechanic.EffectTrigger.GetComponent<StunTrigger>();
            // The stun type is chosen at activation so it follows the current model and special
            // move state.
            stunTrigger.StunActionType = StunVulnerability.GetTackleAction(Actor.Model, Actor.IsSpecialMoveActive);
            stunTrigger.EffectDuration = EffectDuration;

            //Activates Stun trigger
            TriggerMechanic.Execute();

            IsActive = true;
        }

        protected virtual void CustomDeactivate()
        {
            TriggerMechanic.Finish();

            OnTackleKnockdown.RemoveListener(HandleTackleKnockdown);
            IsActive = false;
        }

        protected override void CustomHandleAnimationEvent(AnimationEventTypes p_eventType, CharacterAction p_eventSource)
        {
            if (p_eventSource == CharacterAction.None || p_eventSource == CharacterAction.Tackle )
            {
                switch (p_eventType)
                {
                    case AnimationEventTypes.FinishMechanic:
                        Finish();
                        break;
                }
            }
        }

        protected override void CustomFinish()
        {
            CustomDeactivate();
            
            Loop.Finish();
            TimeAnimation.Finish();
            HoldMovement.Finish();
            
            if (!Actor.ModelInfo.HasNewTackle)
                MoveMechanic.Finish();
            
            Actor.RootMotionFactor = m_originalRootMotionFactor;
            OnTackleEnd.Dispatch(Actor);

            // A near miss means the carrier came close but no steal happened and the tackler did
            // not end up stunned.
            if (!m_wasTackleSuccessful && m_wasNearBall && !Actor.IsStunned)
                OnTackleNearMiss.Dispatch(Actor);
        }

        #region External Methods

        /// <summary>
        /// Retrieves the combined length of the tackle animations
        /// </summary>
        public float GetDuration()
        {
            return IntroDuration + ActiveDuration;
        }

        #endregion
    }
}
