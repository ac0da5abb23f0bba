/*
 * Drives a character's Unity Animator parameters from gameplay calls and from the character's own
 * measured movement. Mechanics call the Handle*, Set* and FaceDirection methods to fire triggers
 * and set values. Each Update then measures the distance moved since the last frame, turns it into
 * a normalized Speed value and turns the model toward the chosen facing. It also blends the
 * celebration and sadness layer weights in and out. Every write goes to all animators in
 * TargetAnimators, so a second rig such as a separate head animator stays in step. Shot and
 * goalkeeper-defense lerps are handed to sibling controllers, and the field-player update is
 * skipped while a shot lerp runs.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    public class PlayerAnimation : ActorComponent<CharacterActor>
    {
        public string SpeedParameter = "Speed";
        public string CelebrationPoseParameter = "CelebrationPose";
        public string CelebrationIndexParameter = "CelebrationIndex";

        public string PrepareTrigger = "Prepare";
        public string PrepareHighTrigger = "PrepareHigh";
        public string PassTrigger = "Pass";
        public string KickTrigger = "Kick";
        public string TackleTrigger = "Tackle";
        public string StunTrigger = "Stun";
        public string DribbleTrigger = "Dribble";
        public string LoopFinishedTrigger = "LoopFinished";
        public string SuccessTrigger = "Success";
        public string TimedAnimationSpeedParameter = "TimedAnimationSpeed";
        public string SpecialMoveActionTrigger = "SpecialMoveAction";
        public string SpecialMoveActiveParameter = "SpecialMoveActive";
        public string LoopedDribbleParameter = "LoopedDribble";
        public string LoopedTackleParameter = "LoopedTackle";
        public string AngleDifferenceParameter = "ForwardAngleDifference";
        public string AbortMechanicTrigger = "AbortMechanic";
        public string AbortMechanicSoftlyTrigger = "AbortMechanicSoftly";
        public string HighBallStrikeTrigger = "HighBallStrike";
        public string IsSadParameter = "IsSad";
        public string IsRunningParameter = "IsRunning";
        public string NewTackleParameter = "NewTackle";
        public string NewDribbleParameter = "NewDribble";
        /// <summary>
        /// Animator layer indices whose weights FieldCharacterAnimationUpdate blends between 0 and
        /// 1 while celebrating.
        /// </summary>
        public List<int> CelebrationLayers = new List<int> { 1, 2 };
        /// <summary>
        /// Layer indices blended the same way while IsInSadness is set.
        /// </summary>
        public List<int> SadnessLayers = new List<int> { 3 };
        /// <summary>
        /// Weight change per second. At 3 and 0.02 s frames the weight moves 0.06 per frame, so it
        /// goes from 0 to 1 in about 0.33 s.
        /// </summary>
        public float CelebrationBlendSpeed = 3.0f;
        public float SadnessBlendSpeed = 3.0f;

        /// <summary>
        /// Every parameter write is applied to each animator in this list. Index 0 gets the main
        /// override controller and index 1, if present, the optional head controller.
        /// </summary>
        public List<Animator> TargetAnimators = new List<Animator>();

        [Header("GoalKeeper")]
        public string LateralSpeedParameter = "LateralSpeed";
        public string JumpDirectionParameter = "JumpDirection";
        public string CatchParameter = "Catch";
        public string HasBallParamenter = "HasBall";
        public string CentralDefenseTrigger = "CentralDefense";

        public float TurnSpeed;

        [Header("FieldPlayer")]
        public float KickPrepareDuration;
        public AnimationClip KickPrepareReference;
        public AnimationClip HighBallStrikeReference;

        /// <summary>
        /// Besides driving SpecialMoveActiveParameter, this value is passed to
        /// GetModelRunningSpeed, so it also changes how measured speed is normalized.
        /// </summary>
        private float m_specialMoveFactor;
        public float SpecialMoveFactor
        {
            get { return m_specialMoveFactor; }
            set
            {
                m_specialMoveFactor = value;
                SetFloat(SpecialMoveActiveParameter, value);
            }
        }

        public bool SpecialMoveIntroRunning;

        /// <summary>
        /// Position at the end of the previous Update. Teleports reset it and root motion shifts
        /// it, so neither shows up in the measured velocity.
        /// </summary>
        private Vector3 m_lastPosition;
        private Vector3 m_lastForward;

        /// <summary>
        /// Target facing on the ground plane. When no FaceDirection call came in during the frame,
        /// it comes from the direction of travel.
        /// </summary>
        private Vector3 m_direction;
        /// <summary>
        /// Set by FaceDirection and cleared after each field update, so an explicit facing
        /// overrides the movement direction for one update only.
        /// </summary>
        private bool m_directionWasSet;

        private float m_moveSpeed;
        /// <summary>
        /// One-shot override. The next field update uses m_moveSpeed instead of the measured
        /// forward speed, then clears this flag.
        /// </summary>
        private bool m_moveSpeedWasSet;
        /// <summary>
        /// False while the facing is locked by LockOnDirection. In that state FaceDirection and the
        /// per-frame turn both do nothing.
        /// </summary>
        private bool m_updateOrientation;

        private float m_celebrationWeight;
        private float m_sadnessWeight;

        [HideInInspector]
        public bool IsCelebrating;

        [HideInInspector]
        public bool IsInSadness;

        private LerpShotController m_lerpShot;
        private LerpDefenseController m_lerpDefense;

        public Vector3 GoalKeeperPivotPosition { get; set; }

        public float ModelTurningSpeed
        {
            get
            {
                return Actor.DataProvider.GetStat(CharacterStat.ModelTurningSpeed);
            }
        }

        //player
        public float MoveSpeed
        {
            set
            {
                m_moveSpeed = value;
                m_moveSpeedWasSet = true;
            }
        }

        public bool IsRunning
        {
            set
            {
                // Goalkeepers never get this bool written.
                if (!Actor.IsGoalKeeper)
                {
                    SetBool(IsRunningParameter, value);
                }
            }
        }

        public bool CelebrationPoseActive
        {
            set { SetBool(CelebrationPoseParameter, value); }
        }

        public int CelebrationIndex
        {
            set { SetInteger(CelebrationIndexParameter, value); }
        }

        public bool IsLerpingShot
        {
            // True only when the controller component exists and is enabled. Update skips the
            // field-player update in that case.
            get { return m_lerpShot != null && m_lerpShot.enabled; }
        }

        public float LerpShotBallMaxDistance
        {
            // Both range getters fall back to 0 when no LerpShotController is attached.
            get { return m_lerpShot == null ? 0f : m_lerpShot.LerpShotBallMaxDistance; }
        }

        public float LerpShotBallMaxSpeed
        {
            get { return m_lerpShot == null ? 0f : m_lerpShot.LerpShotBallMaxSpeed; }
        }

        /// <summary>
        /// Carries animation events forwarded by PlayerAnimationEventDispatcher, tagged with the
        /// action whose animator state raised them.
        /// </summary>
        public Signal<BaseMechanic.AnimationEventTypes, CharacterAction> AnimationEvent = new Signal<BaseMechanic.AnimationEventTypes, CharacterAction>();

        public void DispatchAnimationEvent(BaseMechanic.AnimationEventTypes p_eventType, CharacterAction p_eventSource = CharacterAction.None)
        {
            AnimationEvent.Dispatch(p_eventType, p_eventSource);
        }

        public void LoadAnimatorOverrideController(AnimatorOverrideController p_controller, AnimatorOverrideController p_gumballHeadController = null)
        {
            // Needs at least one entry in TargetAnimators. The head controller is applied only
            // when one is given and a second animator exists.
            TargetAnimators[0].runtimeAnimatorController = p_controller;
            if( p_gumballHeadController != null && TargetAnimators.Count > 1)
            {
                TargetAnimators[1].runtimeAnimatorController = p_gumballHeadController;
            }
        }

        #region animator methods
        private void SetFloat(string p_parameter, float p_value)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetFloat(p_parameter, p_value);
            }
        }

        /// <summary>
        /// Uses Unity's damped SetFloat, which moves the parameter toward p_value over p_damping
        /// seconds instead of jumping to it.
        /// </summary>
        private void SetFloat(string p_parameter, float p_value, float p_damping, float p_deltaTime)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetFloat(p_parameter, p_value, p_damping, p_deltaTime);
            }
        }

        private void SetInteger(string p_parameter, int p_value)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetInteger(p_parameter, p_value);
            }
        }

        private void SetBool(string p_parameter, bool p_value)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetBool(p_parameter, p_value);
            }
        }

        private void SetTrigger(string p_parameter)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetTrigger(p_parameter);
            }
        }

        /// <summary>
        /// No name check here, because layers are addressed by index.
        /// </summary>
        private void SetLayerWeight(int p_layer, float p_weight)
        {
            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].SetLayerWeight(p_layer, p_weight);
            }
        }

        private void ResetTrigger(string p_parameter)
        {
            if (string.IsNullOrEmpty(p_parameter))
                return;

            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                TargetAnimators[i].ResetTrigger(p_parameter);
            }
        }

        public void ResetAnimators()
        {
            for (int i = 0; i < TargetAnimators.Count; i++)
            {
                // Rebind returns each animator to its default state, which also drops parameter
                // values set earlier.
                TargetAnimators[i].Rebind();
            }
        }

        public void SetAnimatorsUpdateModes(AnimatorUpdateMode pUpdateMode)
        {
            for (int i = 0; i < TargetAnimators.Count; ++i)
            {
                TargetAnimators[i].updateMode = pUpdateMode;
            }
        }
        #endregion
        private void Start()
        {
            // Starting values, so the first Update measures movement from where the object
            // spawned.
            m_lastPosition = transform.position;
            m_direction = transform.forward;

            if (!Actor.IsGoalKeeper)
            {
                // The new-tackle and new-dribble variants come from the model's info and are set
                // once here, for field players only.
                SetBool(NewTackleParameter, Actor.ModelInfo.HasNewTackle);
                SetBool(NewDribbleParameter, Actor.ModelInfo.HasNewDribble);
            }
        }

        private void Awake()
        {
            // Without this listener, a teleport would look like one frame of huge velocity and
            // spike the Speed parameter.
            Actor.OnTeleport.AddListener(HandleTeleport);
            m_updateOrientation = true;
            m_lerpShot = GetComponent<LerpShotController>();
            // Either controller may be missing. The IsLerpingShot and LerpShot* getters allow for
            // that.
            m_lerpDefense = GetComponent<LerpDefenseController>();
        }

        public void ResetAllTriggers()
        {
            DebugMessenger.Log("ResetAllTriggers", this);

            // Goalkeeper and field-player controllers have different trigger sets. The four
            // triggers below are reset for both.
            if (!Actor.IsGoalKeeper)
            {
                //player
                ResetTrigger(PrepareTrigger);
                ResetTrigger(PrepareHighTrigger);
                ResetTrigger(KickTrigger);
                ResetTrigger(StunTrigger);
                ResetTrigger(SuccessTrigger);
                ResetTrigger(SpecialMoveActionTrigger);
                ResetTrigger(HighBallStrikeTrigger);
            }
            else
            {
                ResetTrigger(CentralDefenseTrigger);
            }

            ResetTrigger(PassTrigger);
            ResetTrigger(TackleTrigger);
            ResetTrigger(DribbleTrigger);
            ResetTrigger(LoopFinishedTrigger);
        }

        #region animator set
        private void HandleTeleport(Vector3 p_newPosition)
        {
            // Treats the new position as the previous one, so the jump adds no motion in the next
            // update.
            m_lastPosition = p_newPosition;
        }

        //tackle
        public void HandleTackle()
        {
            SetTrigger(TackleTrigger);
        }

        public void HandleStun()
        {
            SetTrigger(StunTrigger);
        }

        public void HandleDribble()
        {
            SetTrigger(DribbleTrigger);
        }

        public void HandleLoopFinished()
        {
            SetTrigger(LoopFinishedTrigger);
        }

        public void HandleSuccess()
        {
            SetTrigger(SuccessTrigger);
        }

        //special move
        public void HandleSpecialMoveAction()
        {
            SetTrigger(SpecialMoveActionTrigger);
        }

        //cancel
        public void HandleAbortMechanic(bool p_softAbort)
        {
            DebugMessenger.Log("HandleAbortMechanic", this);
            // Pending triggers are cleared first, so a queued action cannot fire after the abort
            // transition.
            ResetAllTriggers();
            if (p_softAbort)
            {
                SetTrigger(AbortMechanicSoftlyTrigger);
            }
            else
            {
                SetTrigger(AbortMechanicTrigger);
            }
        }

        //loop
        public void SetLoopedDribble(bool p_looped)
        {
            SetBool(LoopedDribbleParameter, p_looped);
        }

        public void SetLoopedTackle(bool p_looped)
        {
            SetBool(LoopedTackleParameter, p_looped);
        }

        public void HandlePrepareBallAction()
        {
            DebugMessenger.Log(Actor.name + " HandlePrepareBallAction", this);
            SetTrigger(PrepareTrigger);
        }

        public void HandlePrepareHighBallAction()
        {
            DebugMessenger.Log(Actor.name + " HandlePrepareHighBallAction", this);
            SetTrigger(PrepareHighTrigger);
        }

        public void HandleShootBall()
        {
            DebugMessenger.Log(Actor.name + " HandleShootBall", this);
            SetTrigger(KickTrigger);
        }

        public void HandlePassBall()
        {
            DebugMessenger.Log(Actor.name + " HandlePassBall", this);
            SetTrigger(PassTrigger);
        }

        public void HandleHighBallStrike()
        {
            DebugMessenger.Log(Actor.name + " HandleHighBallStrike", this);
            SetTrigger(HighBallStrikeTrigger);
        }

        public void SetForwardSpeed(float p_speed)
        {
            SetFloat(SpeedParameter, p_speed);
        }

        public void SetLateralSpeed(float p_speed)
        {
            SetFloat(LateralSpeedParameter, p_speed);
        }

        //timed animation
        public void SetAnimationSpeed(float p_speed)
        {
            SetFloat(TimedAnimationSpeedParameter, p_speed);
        }

        //goalkeper
        public void SetJumpingDirection(float p_direction)
        {
            SetFloat(JumpDirectionParameter, p_direction);
        }

        public void SetCatch(float p_catchValue)
        {
            SetFloat(CatchParameter, p_catchValue);
        }

        public void SetHasBall(bool p_hasBall)
        {
            SetBool(HasBallParamenter, p_hasBall);
        }

        public void HandleCentralDefense()
        {
            SetTrigger(CentralDefenseTrigger);
        }
        #endregion

        public void LockOnDirection(Vector3 p_direction)
        {
            // Must come before the flag is cleared, because FaceDirection returns early once
            // orientation updates are off. If the direction is already locked, the new direction
            // is ignored and the old lock stays in place.
            FaceDirection(p_direction, true);
            m_updateOrientation = false;
            DebugMessenger.LogFormat("Lock direction {0}", this, Actor.NameWithTeam);
        }


        public void UnlockDirection()
        {
            m_updateOrientation = true;
            DebugMessenger.LogFormat("Unlock direction {0}", this, Actor.NameWithTeam);
        }

        public void FaceDirection(Vector3 p_direction, bool p_instant = false)
        {
            // Directions shorter than about 0.32 (squared length under 0.1) are ignored and keep
            // the previous facing.
            if (p_direction.sqrMagnitude < 0.1f)
                return;

            if (!m_updateOrientation)
                return;

            // Flattened to the ground plane. Without p_instant, the model turns toward it
            // gradually in the next field update.
            p_direction.y = 0f;
            m_direction = p_direction;
            if (p_instant)
            {
                transform.forward = m_direction;
            }

            m_directionWasSet = true;
        }

        public void CompensateRootMotion(Vector3 p_motion)
        {
            // Moving the previous position by the root motion removes that motion from the next
            // frame's position difference, so it is not counted as speed.
            m_lastPosition += p_motion;
        }

        public bool CanLerpShoot(bool p_highBall)
        {
            // The reference clip is picked by the ball's current height state and swapped for the
            // model's replacement clip before it is passed on. StartLerpShot and SimulateLerpShot
            // pick their clip the same way.
            return m_lerpShot.CanLerpShoot(p_highBall, Actor.ModelInfo.GetReplacementAnimationClip(Ball.Instance.IsHighBall ? HighBallStrikeReference : KickPrepareReference));
        }

        public void StartLerpShot(Vector3 p_kickDirection, CharacterAction p_finalAction)
        {
            m_lerpShot.StartLerpShot(p_kickDirection, Actor.ModelInfo.GetReplacementAnimationClip(Ball.Instance.IsHighBall ? HighBallStrikeReference : KickPrepareReference), p_finalAction);
        }

        public void SimulateLerpShot(float p_timeToHit, bool p_isHighBall)
        {
            m_lerpShot.SimulateLerpShot(p_timeToHit, p_isHighBall, Actor.ModelInfo.GetReplacementAnimationClip(Ball.Instance.IsHighBall ? HighBallStrikeReference : KickPrepareReference));
        }

        public bool CanLerpDefend(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            return m_lerpDefense.CanLerpDefend(pInterceptionData);
        }

        public void StartLerpDefense(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            m_lerpDefense.StartLerpDefense(pInterceptionData);
        }

        /// <summary>
        /// Runs once per frame for field players, and for goalkeepers whose agent is disabled. It
        /// works out facing, speed and the mood-layer weights from the position change since the
        /// last Update.
        /// </summary>
        private void FieldCharacterAnimationUpdate()
        {
            Vector3 diff = transform.position - m_lastPosition;
            // Update has already skipped frames with a near-zero deltaTime, so this division is
            // bounded.
            Vector3 velocity = diff / Time.deltaTime;

            // Without an explicit FaceDirection this frame, the model faces its direction of
            // travel, but only when speed is above 0.1 units per second.
            if (!m_directionWasSet && velocity.sqrMagnitude > 0.01f)
            {
                m_direction = diff.normalized;
            }

            m_directionWasSet = false;

            m_direction.y = 0f;

            float angleDifference = 0f;
            if (!Actor.IsGoalKeeper)
                SetFloat(AngleDifferenceParameter, angleDifference);

            // The turn rate is a stat in degrees per second, converted to radians per frame. For
            // example, 720 at 0.02 s allows about 14.4 degrees per frame. A max magnitude delta of
            // 0 keeps the forward vector at unit length.
            if (m_updateOrientation && !Actor.CharacterMovement.IsMovingTowardsTarget)
            {
                transform.forward = Vector3.RotateTowards(transform.forward, m_direction, ModelTurningSpeed * Mathf.Deg2Rad * Time.deltaTime, 0f);
            }

            float speed;
            if (m_moveSpeedWasSet)
            {
                speed = m_moveSpeed;
                m_moveSpeedWasSet = false;
            }
            else
            {
                // Only movement along the facing counts, so sidestepping or backing up gives
                // little or negative speed.
                speed = Vector3.Dot(velocity, transform.forward);
            }

            // Small and negative speeds, including backward movement, become 0.
            if (speed < 0.05f)
                speed = 0.0f;

            float modelSpeed = Actor.ModelInfo.GetModelRunningSpeed(m_specialMoveFactor);
            // Normalized against the model's running speed. For example, moving 0.1 units in 0.02
            // s gives 5 units per second, and with a model speed of 5 the parameter becomes 1.
            float adjustedSpeed = speed / modelSpeed;
            // Goalkeepers on this path use a fixed value of 2 whenever they move at all.
            if (Actor.IsGoalKeeper && adjustedSpeed > 0)
                adjustedSpeed = 2;

            // If both speed and model speed are 0, the division gives NaN. The parameter then
            // keeps its previous value and an error is logged.
            if (!float.IsNaN(adjustedSpeed))
            {
                SetFloat(SpeedParameter, adjustedSpeed, 0.05f, Time.deltaTime);
            }
            else
            {
                DebugMessenger.LogError("character move speed is NaN!", this);
            }

            // The celebration layers only fade in while the character is both celebrating and
            // moving. Otherwise they fade out.
            if (IsCelebrating && adjustedSpeed > 0.1f)
            {
                m_celebrationWeight = Mathf.Clamp01(m_celebrationWeight + CelebrationBlendSpeed * Time.deltaTime);
            }
            else
            {
                m_celebrationWeight = Mathf.Clamp01(m_celebrationWeight - CelebrationBlendSpeed * Time.deltaTime);
            }

            for (int i = 0; i < CelebrationLayers.Count; ++i)
            {
                this.SetLayerWeight(CelebrationLayers[i], m_celebrationWeight);
            }


            if (IsInSadness)
            {
                m_sadnessWeight = Mathf.Clamp01(m_sadnessWeight + SadnessBlendSpeed * Time.deltaTime);
            }
            else
            {
                m_sadnessWeight = Mathf.Clamp01(m_sadnessWeight - SadnessBlendSpeed * Time.deltaTime);
            }

            for (int i = 0; i < SadnessLayers.Count; ++i)
            {
                this.SetLayerWeight(SadnessLayers[i], m_sadnessWeight);
            }
        }

        private void Update()
        {
            // Skips paused or zero-length frames. The speed calculation divides by deltaTime.
            if (Time.deltaTime < 0.00001f)
                return;

            if (Actor.IsGoalKeeper)
            {
                // Goalkeeper state bools are taken from the current action every frame, using
                // fixed parameter names rather than the configurable fields.
                SetBool("IsPassing", Actor.CurrentAction == CharacterAction.Pass);
                SetBool("IsDefending", Actor.CurrentAction == CharacterAction.DefenseLerp);
                SetBool("IsTackling", Actor.CurrentAction == CharacterAction.Tackle);
                SetBool("IsStunned", Actor.CurrentAction == CharacterAction.Stun);
                SetBool("IsSad", IsInSadness);
            }

            // Field players always get the movement update. Goalkeepers get it only while their AI
            // agent is disabled.
            if (!Actor.IsGoalKeeper || (Actor.IsGoalKeeper && !Actor.CharacterAgent.enabled))
            {
                if (Actor.IsCaptain)
                {
                    SetBool("SpecialMoveIntro", SpecialMoveIntroRunning);
                    SetBool("SpecialMoveAction", Actor.SecondaryAction == CharacterAction.SpecialMoveAction);
                }
                if (!IsLerpingShot)
                {
                    FieldCharacterAnimationUpdate();
                }
            }

            // Runs on every frame that passes the deltaTime check, including frames spent lerping,
            // so the next measurement starts from here.
            m_lastPosition = transform.position;
        }



        /// <summary>
        /// Logs only for characters on the right-hand side of the field.
        /// </summary>
        private void DebugAnim<T, U>(string p_format, T p_param1 = default(T), U p_param2 = default(U))
        {
            if (Actor.Team == Match.FieldSide.Right)
            {
                DebugMessenger.LogParams(p_format, this, p_param1, p_param2);
            }
        }
    }
}
