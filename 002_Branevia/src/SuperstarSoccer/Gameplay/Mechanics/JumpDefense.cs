/*
 * Turns a goalkeeper dive into a dribble timed to reach the ball at a given intercept time.
 * Prepare picks the catch or palm clip set and its jump distance, stores the time, then reruns
 * Initialize, which replaces the base timing with one shared speed and derives the step durations,
 * distance and root-motion scale from it. The inherited dribble routine then plays the three steps
 * with these values.
 */
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    public class JumpDefense : Dribble
    {
        #region UI Members

        [Header("GK animations")] 
        public AnimationClip CatchIntroAnimation;
        public AnimationClip CatchActiveAnimation;
        public AnimationClip CatchRecoveryAnimation;
        
        public AnimationClip PalmIntroAnimation;
        public AnimationClip PalmActiveAnimation;
        public AnimationClip PalmRecoveryAnimation;
        

        #endregion

        #region Private Fields

        private float m_animJumpDistance;
        private float m_timeToIntercept;

        #endregion
        
        #region Public Methods

        /// <summary>
        /// Prepare this mechanic. Selects the right animation to use, and then setups the internal data in order to
        /// make use of it in the Dribble base methods.
        /// </summary>
        /// <param name="p_timeToIntercept">Time to intercept.</param>
        /// <param name="p_reaction">The catch reaction.</param>
        public void Prepare(float p_timeToIntercept, GoalKeeperAgent.DefenseReactionType p_reaction)
        {
            // SetAnimations must run before Initialize, which reads the chosen clips and the jump
            // distance.
            SetAnimations(p_reaction);
            m_timeToIntercept = p_timeToIntercept;
            Initialize();
        }

        #endregion
        
        #region ThreeStepMechanic overrides

        public override void Initialize()
        {
            float introEvent = GetAnimationEventTime(IntroAnimation, AnimationEventTypes.ExecuteAction.ToString());
            float recoveryStartEvent = GetAnimationEventTime(RecoveryAnimation, AnimationEventTypes.FinishAction.ToString());
            
            float activeStartEvent = introEvent;

            float introFinisher = IntroAnimation.length - introEvent;
            
            float activeFinisher = ActiveAnimation.length;
            
            float recoveryStartFinisher = recoveryStartEvent;
            
            float recoveryFinisher = RecoveryAnimation.length - recoveryStartEvent;

            float activeEntryFinisher = introFinisher + recoveryStartFinisher;

            float animationsFinisher = activeEntryFinisher + activeFinisher;

            // Example: intro event at 0.2 s in a 0.5 s intro clip, 0.4 s active clip, recovery
            // event at 0.1 s: finisher 0.3 + 0.1 + 0.4 = 0.8, total 1.0, so an intercept time of
            // 0.5 s gives speed 2 for all three clips.
            float animationsTotalLength = animationsFinisher + activeStartEvent;
                
            // all speeds are the same, because we need the animations to be synched with the intercept speed.      
            _introAnimationSpeed = _activeAnimationSpeed = _recoveryAnimationSpeed = animationsTotalLength / m_timeToIntercept;

            // Durations are clip spans divided by the shared speed; with the example, intro 0.2 /
            // 2 = 0.1 s and active 0.8 / 2 = 0.4 s, which sum to the 0.5 s intercept time.
            IntroDuration = activeStartEvent / _introAnimationSpeed;
            RecoveryDuration = recoveryFinisher / _recoveryAnimationSpeed;
            ActiveDuration = animationsFinisher / _activeAnimationSpeed;
            // Distance is read from the vector last passed to SetDirection, so it matches the dive
            // only if that call comes before Prepare.
            Distance = m_direction.magnitude;
            // Scales root motion so the clip's jump covers Distance; e.g. a 4 m dive with a 2 m
            // clip jump distance gives a multiplier of 2.
            MoveMechanic.RootMotionMultiplier = Distance / m_animJumpDistance;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Palm selects the palm clips; any other reaction falls back to the catch clips, each with
        /// its matching jump distance from the model info.
        /// </summary>
        private void SetAnimations(GoalKeeperAgent.DefenseReactionType p_reaction)
        {
            if (p_reaction == GoalKeeperAgent.DefenseReactionType.Palm)
            {
                IntroAnimation = PalmIntroAnimation;
                ActiveAnimation = PalmActiveAnimation;
                RecoveryAnimation = PalmRecoveryAnimation;
                m_animJumpDistance = Actor.ModelInfo.PalmJumpDistance;
            }
            else
            {
                IntroAnimation = CatchIntroAnimation;
                ActiveAnimation = CatchActiveAnimation;
                RecoveryAnimation = CatchRecoveryAnimation;
                m_animJumpDistance = Actor.ModelInfo.CatchJumpDistance;
            }
        }

        #endregion
    }
}
