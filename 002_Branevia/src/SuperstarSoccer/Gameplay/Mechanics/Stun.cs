/*
 * Stun mechanic: CustomExecute signals a tackle or dribble knockdown by stun type, marks the actor
 * stunned, pushes a held ball forward and starts ExecuteRoutine. That routine fits the intro and
 * recovery clips into ActiveDuration, freezes movement, dispatches OnStun, then plays the intro, a
 * timed loop and the recovery. A FinishMechanic animation event ends the mechanic, and
 * CustomFinish unfreezes movement, stops the animation and coroutine, and clears the stun action.
 * IsStunnableBy and IsLocallyStunnable are the checks callers such as StunTrigger use before a
 * stun.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;
using System.Collections;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    public class Stun : BaseMechanic
    {
        public TimeAnimation TimeAnimation;
        public LoopAnimation LoopAnimation;
        public HoldMovementInput HoldMovement;
        /// <summary>
        /// Seconds from the start of the intro to the end of the recovery, which ExecuteRoutine
        /// fits the clips into.
        /// </summary>
        public float ActiveDuration;//How long to stay stunned

        public AnimationClip IntroAnimation;//Stumble forward effect
        public AnimationClip ActiveAnimation;//Silly pose (OPTIONAL)
        public AnimationClip RecoveryAnimation;//Recover posture

        public TriggerBasedMechanic BallReboundMechanic;//Express ball rebound

        public bool DebugStun;
        /// <summary>
        /// Set through Stunner before execution; it may be null for a stun that comes from no
        /// character.
        /// </summary>
        CharacterActor _stunner; 
        StunVulnerability.Actions _stunType;
        /// <summary>
        /// Both are derived at the start of ExecuteRoutine from the clip lengths and
        /// ActiveDuration.
        /// </summary>
        float m_loopDuration;
        float m_activeAnimationSpeed;
        /// <summary>
        /// Kept so CustomFinish can stop a routine that is still running.
        /// </summary>
        Coroutine m_currentRoutine;

        public CharacterActor Stunner { get { return _stunner; } set { _stunner = value; } }
        public StunVulnerability.Actions StunType { get { return _stunType; } set { _stunType = value; } }

        private void DebugLog(string p_msg)
        {
            DebugMessenger.Log<Stun>(p_msg, this);
        }

        protected override void CustomExecute()
        {
            if (StunVulnerability.IsTackle(StunType))
            {
                DebugMessenger.Log<Stun>("Tackle Stun", this);             
                OnTackleKnockdown.Dispatch(_stunner, Actor);
            }
            else if (StunVulnerability.IsDribble(StunType))
            {
                DebugMessenger.Log<Stun>("Dribble Stun", this);
                OnDribbleKnockdown.Dispatch(_stunner, Actor);
            }

            Actor.CurrentAction = CharacterAction.Stun;

            if (Actor.HasBall)
            {
                // Adds the actor's speed along its facing: moving at (0,0,4) while facing (0,0,1)
                // releases the ball at (0,0,8), and a standing actor releases it with zero
                // velocity.
                Vector3 p_velocity = Actor.CharacterMovement.Velocity + transform.forward * Actor.CharacterMovement.Velocity.magnitude;
                Ball.Instance.ReleaseBall(p_velocity);
            }

            m_currentRoutine = StartCoroutine(ExecuteRoutine());

        }

        IEnumerator ExecuteRoutine()
        {
            // calculate some vars
            float unloopedActiveDuration = IntroAnimation.length + RecoveryAnimation.length;
            // Example: intro 1 s plus recovery 1 s with ActiveDuration 1 plays both at speed 2
            // with no loop, while ActiveDuration 3 plays them at speed 1 with a 1 s loop.
            if (unloopedActiveDuration > ActiveDuration)
            {
                m_loopDuration = 0;
                m_activeAnimationSpeed = unloopedActiveDuration/ActiveDuration;

            }
            else
            {
                m_loopDuration = ActiveDuration - unloopedActiveDuration;
                m_activeAnimationSpeed = 1;
            }
            
            // freeze
            HoldMovement.Execute();

            // notify the stun
            OnStun.Dispatch(_stunner, Actor, ActiveDuration, StunType);

            
            //Play the animation fornt
            TimeAnimation.Speed = m_activeAnimationSpeed;
            TimeAnimation.Execute();
            Actor.PlayerAnimation.HandleStun();

            //wait the animation complete
            float actualIntroDuration = IntroAnimation.length / m_activeAnimationSpeed;
            // With the example speed 2, a 1 s intro is waited on for 0.5 s.
            yield return new WaitForSeconds(actualIntroDuration);

            //loop the stun idle for a duration

            // Set the duration and execute
            TimeAnimation.Speed = 1f; // normal animation tempo
            // The loop phase restarts the time animation at normal speed.
            TimeAnimation.Execute();
            LoopAnimation.Duration = m_loopDuration;
            // With no time left over, the loop duration is 0.
            LoopAnimation.Execute();

            // wait until the loop is done
            while (LoopAnimation.IsRunning)
                yield return null;

            //play the recovery animation according to the remaining time
            TimeAnimation.Speed = m_activeAnimationSpeed;
            // The routine ends here; the stun itself ends only when the FinishMechanic event calls
            // Finish.
            TimeAnimation.Execute();
        }

        protected override void CustomHandleAnimationEvent(AnimationEventTypes p_eventType, CharacterAction p_eventSource)
        {
            // Only events with no source or from the Stun action end the mechanic; others are
            // ignored.
            if (p_eventSource == CharacterAction.None || p_eventSource == CharacterAction.Stun)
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
            HoldMovement.Finish();
            TimeAnimation.Finish();
            // The handle is null when Finish runs before any execution has started a routine.
            if (m_currentRoutine!=null)
                StopCoroutine(m_currentRoutine);
            // The action is cleared only when Actor.IsStunned reports true, so a different current
            // action is left in place.
            if(Actor.IsStunned)
                Actor.CurrentAction = CharacterAction.None;
        }

        //If false is because is NOT stunnable. true if it IS
        public bool IsLocallyStunnable(CharacterActor pActor, StunVulnerability.Actions p_stunType)
        {

            DebugMessenger.Log<Stun>(
                 "IsLocallyStunnable: " + p_stunType                
               + "\nActor.IsLocal: " + pActor.IsLocal
               + "\n(StunVulnerability.IsDribble(p_stunType): " + StunVulnerability.IsDribble(p_stunType)
               + "\n(StunVulnerability.IsTackle(p_stunType): " + StunVulnerability.IsTackle(p_stunType)
               + "\n(StunVulnerability.IsHazard(p_stunType): " + StunVulnerability.IsHazard(p_stunType)
               + "\n(StunVulnerability.IsSpecialMoveAction(p_stunType): " + StunVulnerability.IsSpecialMoveAction(p_stunType)
               , this);

            // Local actors can be stunned by any type, but remote actors only by dribble, tackle
            // or special move action types, so a type that passes none of those three checks is
            // rejected for them.
            return pActor.IsLocal ||
                (StunVulnerability.IsDribble(p_stunType) ||
                StunVulnerability.IsTackle(p_stunType) ||
                StunVulnerability.IsSpecialMoveAction(p_stunType));
        }

        public bool IsStunnableBy(CharacterActor p_stunner, StunVulnerability.Actions p_stunType)
        {
            // A null stunner passes this check and the team check below, so stuns with no
            // character source are limited only by the victim's own state.
            bool isNotTheStunner = p_stunner != Actor;
            bool isNotAGK = !Actor.IsGoalKeeper;
            bool isNotStunned = !Actor.IsStunned;
            bool isNotKicking = !Actor.IsKicking;
            // During an active special move, the actor can be stunned only by types in its special
            // vulnerability table.
            bool isNotInSpecialOrMySpecialIsVulnerableToStunType = (!Actor.IsSpecialMoveActive) || Actor.SpecialVulnerabilityTable.IsVulnerableTo(p_stunType);
            bool ifStunnerIsACharacterItsNotFromMyTeam = (p_stunner == null) || p_stunner.Team!=Actor.Team;
            bool isNotJumping = !(Actor.CurrentAction == CharacterAction.HighLerp || Actor.CurrentAction == CharacterAction.HeadPass || Actor.CurrentAction == CharacterAction.HeadStrike);
            bool isNotInSpecialIntro = !(Actor.CurrentAction == CharacterAction.SpecialMoveIntro);

            // The debug text is built only when debugging is active for Stun.
            if (DebugMessenger.CheckDebugActivation<Stun>(this))
            {
                DebugLog(
                    (p_stunner!=null ? p_stunner.name: "null (probably a penguin)") + " vs " + Actor.name +
                    "\nisNotTheStunner : " + isNotTheStunner +
                    "\nisNotAGK : " + isNotAGK +
                    "\nisNotStunned : " + isNotStunned +
                    "\nisNotKicking : " + isNotKicking +
                    "\nisNotInSpecialOrMySpecialIsVulnerableToStunType : " + isNotInSpecialOrMySpecialIsVulnerableToStunType + 
                    "\nifStunnerIsACharacterItsNotFromMyTeam : " + ifStunnerIsACharacterItsNotFromMyTeam +
                    "\nisNotJumping : " + isNotJumping +
                    "isNotInSpecialIntro : " + isNotInSpecialIntro +
                    string.Empty
                );
            }

            // All eight conditions must hold; any single false makes the actor immune to this
            // stun.
            return isNotTheStunner && isNotAGK && isNotStunned && isNotKicking
                && isNotInSpecialOrMySpecialIsVulnerableToStunType && ifStunnerIsACharacterItsNotFromMyTeam && isNotJumping && isNotInSpecialIntro;
        }
    }
}
