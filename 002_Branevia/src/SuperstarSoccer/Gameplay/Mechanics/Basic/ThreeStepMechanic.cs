using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic
{
    /// <summary>
    /// This class represents a basic mechanic that has three steps: Intro, Active, Recovery.
    /// The idea of this mechanic is that it can be setup easily with animations and distance target
    /// so that it can easily translate the feeling of the actors needs to the metrics of the animation.
    /// </summary>
    public abstract class ThreeStepMechanic : BaseMechanic
    {
        #region UI Members
        
        [Header("Mechanics")]
        public HoldMovementInput HoldMovement;
        public MoveCharacter MoveMechanic;
        public TimeAnimation TimeAnimation;
        public LoopAnimation Loop;
        
        [Header("Balance")]
        public float IntroDuration;
        public float ActiveDuration;
        public float RecoveryDuration;
        public float Distance;
        
        [Header("AnimationClips")]
        public AnimationClip IntroAnimation;
        public AnimationClip ActiveAnimation;
        public AnimationClip RecoveryAnimation;
        
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this dribble instance has a looped animation during its active state.
        /// </summary>
        public bool HasLoopedAnimation { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is currently active.
        /// </summary>
        public bool IsActive { get; protected set; }

        #endregion
        #region Fields

        /// <summary>
        /// Stores the animation speed of the intro
        /// </summary>
        protected float _introAnimationSpeed;

        /// <summary>
        /// Stores the duration in which the dribble animation will be looped;
        /// </summary>
        protected float _loopDuration;
        
        /// <summary>
        /// Stores the animation speed of the recovery
        /// </summary>
        protected float _recoveryAnimationSpeed;
        
        /// <summary>
        /// Stores the animation speed of the active
        /// </summary>
        protected float _activeAnimationSpeed;

        #endregion

        #region Methods

        /// <summary>
        /// Initialize this dribble and compute its internal data.
        /// </summary>
        public virtual void Initialize()
        {
            // The intro's ExecuteAction event marks where the active phase begins, so the clip
            // time up to it is what IntroDuration must cover.
            float introEvent = GetAnimationEventTime(IntroAnimation, AnimationEventTypes.ExecuteAction.ToString());
            float recoveryStartEvent = GetAnimationEventTime(RecoveryAnimation, AnimationEventTypes.FinishAction.ToString());
            float recoveryFinishEvent = GetAnimationEventTime(RecoveryAnimation, AnimationEventTypes.FinishMechanic.ToString());

            float activeStartEvent = introEvent;

            // A zero duration falls back to normal speed instead of dividing by zero. Example:
            // event at 0.6 s with IntroDuration 0.3 gives speed 2.
            _introAnimationSpeed = IntroDuration != 0 ? activeStartEvent / IntroDuration : 1.0f;
            
            // Only the stretch between FinishAction and FinishMechanic is timed against
            // RecoveryDuration.
            float recoveryAnimationLength = recoveryFinishEvent - recoveryStartEvent;

            _recoveryAnimationSpeed = RecoveryDuration != 0 ? recoveryAnimationLength / RecoveryDuration : 1.0f; ;

            // The active phase also plays the intro tail after its event and the recovery head
            // before FinishAction, so both are added to the active length.
            float introFinisher = IntroAnimation.length - introEvent;
            float recoveryStartFinisher = recoveryStartEvent;

            if (HasLoopedAnimation)
            {
                float animationClipLength = introFinisher + recoveryStartFinisher;
                // When the clips are shorter than ActiveDuration, the speed stays 1 and the loop
                // fills the remaining time.
                if (animationClipLength < ActiveDuration)
                {
                    _loopDuration = ActiveDuration - animationClipLength;
                    _activeAnimationSpeed = 1.0f;
                }
                else
                {
                    _loopDuration = 0;
                    // Otherwise the clips are sped up to fit the active time. Example: 0.8 s of
                    // clips over ActiveDuration 0.4 gives speed 2.
                    _activeAnimationSpeed = ActiveDuration != 0 ? animationClipLength / ActiveDuration : 1.0f;
                }
            }
            else
            {
                float activeAnimationLength = ActiveAnimation.length + introFinisher + recoveryStartFinisher;
                // Example: 0.5 s active clip plus 0.3 s of tails over ActiveDuration 0.4 gives
                // speed 2.
                _activeAnimationSpeed = ActiveDuration != 0 ? activeAnimationLength / ActiveDuration : 1.0f;
            }
        }

        #endregion
    }
}
