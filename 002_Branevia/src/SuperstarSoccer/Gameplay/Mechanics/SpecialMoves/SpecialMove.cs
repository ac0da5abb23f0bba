/*
 * Base special move mechanic. Execute starts a coroutine that plays a sliding intro, then shows
 * the action trigger, starts the duration timer, pushes stun settings and signals activation.
 * Update counts the duration down while the match timer runs, finishes the move at zero, and
 * otherwise recharges the action trigger and calls CustomUpdate. Finishing, whether from timeout,
 * a goal or elsewhere, undoes the activation, hides the trigger and resets the team's special bar.
 * Subclasses hook in through StartSpecialMoveAction, StartSpecialMoveSpawnAction, the
 * animation-driven Execute/FinishSpecialMoveAction and CustomUpdate.
 */
using System.Collections;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves {
    public class SpecialMove : BaseMechanic {
        /// <summary>
        /// First SpecialMoveActionTrigger found under this object in Start, inactive ones included;
        /// null when there is none, which every use checks.
        /// </summary>
        protected SpecialMoveActionTrigger _actionTrigger = null;
        protected TriggerBasedMechanic _hitCollider = null;

        [Header("Balance")]
        public StunVulnerability.Actions StunType;
        public float Duration;

        public float KnockdownTime;

        /// <summary>
        /// When above zero, the action trigger is disabled on activation and is only enabled after
        /// this much charging time.
        /// </summary>
        public float HitChargeTime = 0f;
        /// <summary>
        /// Makes the first charge already complete: the timer starts at HitChargeTime, so the next
        /// Update enables the trigger.
        /// </summary>
        public bool StartsChargedUp = false;

        /// <summary>
        /// With the defaults the sliding loop runs 0.5 - 0.15 = 0.35 s, then a 0.15 s blend wait
        /// follows.
        /// </summary>
        public float SpecialMoveIntroDuration = 0.5f;
        public float SpecialMoveIntroEndBlendDuration = 0.15f;
        /// <summary>
        /// Per-second damping applied to the carried velocity during the intro.
        /// </summary>
        public float IntroSlidingDumpSpeed = 1f;

        public bool TurnToCameraDuringIntro = false;

        /// <summary>
        /// Set from outside; when true, a goal ends an active move through FinishOnGoal.
        /// </summary>
        public bool StopSpecialOnGoal { get; set; }

        protected float _durationTimer = 0f;

        public bool IsSpecialMoveActive { get; private set; }

        private float m_chargeUpTimer;

        public StunTrigger StunTrigger { get; protected set; }


        public virtual ActionType SpecialActionType {
            get {
                return ActionType.Hit;
            }
        }

        public enum ActionType {
            Hit,
            Spawn
        }

        protected virtual void Awake() {
            // Subscribed in Awake and removed in OnDestroy, so goals are heard even while the
            // component is disabled.
            Signals.Match.OnGoalScored.AddListener(FinishOnGoal);
        }

        protected virtual void OnDestroy() {
            Signals.Match.OnGoalScored.RemoveListener(FinishOnGoal);

        }

        protected virtual void Start() {
            var hitCollider = GetComponentsInChildren<SpecialMoveActionTrigger>(true);
            if (hitCollider.Length > 0) {
                _actionTrigger = hitCollider[0];
            }

            var triggerHit = GetComponentsInChildren<TriggerBasedMechanic>(true);
            if (triggerHit.Length > 0) {
                _hitCollider = triggerHit[0];
            }
        }

        public void UpdateStunTriggers() {
            StunTrigger[] stunTriggers = Actor.GetComponentsInChildren<StunTrigger>(true);
            foreach (var stunTrigger in stunTriggers) {
                stunTrigger.EffectDuration = KnockdownTime;
                stunTrigger.StunActionType = StunType;
            }
        }

        protected override void CustomExecute() {
            m_executeRoutine = StartCoroutine(ExecuteRoutine());
        }

        IEnumerator ExecuteRoutine() {
            // Velocity at execution is carried and decays each frame. At 30 fps with
            // IntroSlidingDumpSpeed 1 it is scaled by 1 - 1/30 ≈ 0.967 per frame, so the actor
            // keeps sliding while the intro plays.
            var lastVelocity = Actor.CharacterMovement.Velocity;

            if (TurnToCameraDuringIntro) {
                Actor.PlayerAnimation.LockOnDirection(Vector3.back);
            }

            // Special Move animation intro
            Actor.CurrentAction = Input.CharacterAction.SpecialMoveIntro;
            Actor.PlayerAnimation.SpecialMoveIntroRunning = true;
            Signals.Gameplay.OnSpecialMoveIntro.Dispatch(Actor);

            var introDuration = SpecialMoveIntroDuration - SpecialMoveIntroEndBlendDuration;
            // If the blend duration is not smaller than the intro duration, this loop is skipped
            // and no sliding happens.
            while (introDuration > 0) {
                introDuration -= Time.deltaTime;
                lastVelocity *= (1 - IntroSlidingDumpSpeed * Time.deltaTime);
                Actor.transform.position += lastVelocity * Time.deltaTime;
                yield return null;
            }

            Actor.PlayerAnimation.SpecialMoveIntroRunning = false;
            yield return new WaitForSeconds(SpecialMoveIntroEndBlendDuration);
            if (TurnToCameraDuringIntro) {
                Actor.PlayerAnimation.UnlockDirection();
            }

            Actor.CurrentAction = Input.CharacterAction.None;

            if (_actionTrigger != null) {
                _actionTrigger.gameObject.SetActive(true);
            }

            // Charging only applies when HitChargeTime is above zero; otherwise the trigger's
            // enabled flag is left as it is.
            if (HitChargeTime > 0) {
                m_chargeUpTimer = StartsChargedUp ? HitChargeTime : 0;
                if (_actionTrigger != null) {
                    _actionTrigger.enabled = false;
                }
            }

            _durationTimer = Duration;

            UpdateStunTriggers();

            Actor.DataProvider.ActivateSpecialMove();
            Actor.PlayerAnimation.SpecialMoveFactor = 1;
            // Props are flipped from their starting state for the move and set back to it in
            // CustomFinish.
            Actor.ModelInfo.SetEnableOnSpecialMoveProps(!Actor.ModelInfo.SpecialMovePropsStartEnabled);

            // Set after the whole intro, so Update only starts counting the duration once the move
            // is live.
            IsSpecialMoveActive = true;

            Signals.Gameplay.OnSpecialMoveActivate.Dispatch(Actor);
        }

        private void FinishOnGoal(FieldSide p_team, CharacterActor p_scorerCharacter) {
            if (IsSpecialMoveActive && StopSpecialOnGoal) {
                Finish();
            }
        }

        protected override void CustomFinish() {
            // Subclass cleanup runs first, before the trigger is hidden and the active flag
            // cleared.
            FinishSpecialMoveAction();
            if (_actionTrigger != null) {
                _actionTrigger.gameObject.SetActive(false);
            }

            IsSpecialMoveActive = false;
            Actor.DataProvider.DeactivateSpecialMove();
            SpecialMoveBar.ResetBar(Actor.Team);
            Actor.PlayerAnimation.SpecialMoveFactor = 0;
            Actor.PlayerAnimation.DispatchAnimationEvent(AnimationEventTypes.FinishMechanic, Input.CharacterAction.None);
            Actor.ModelInfo.SetEnableOnSpecialMoveProps(Actor.ModelInfo.SpecialMovePropsStartEnabled);
            
            Signals.Gameplay.OnSpecialMoveDeactivate.Dispatch(Actor);
            Actor.PlayerAnimation.SpecialMoveIntroRunning = false;
        }

        protected virtual void Update() {
            // Both the duration and the charge pause whenever the match timer is stopped.
            if (IsSpecialMoveActive && MatchController.MatchTimerRunning) {
                _durationTimer -= Time.deltaTime;

                if (_durationTimer <= 0) {
                    Finish();
                } else {
                    // Charging pauses while the owner is stunned and stops once the trigger is
                    // enabled.
                    if (_actionTrigger != null && HitChargeTime > 0 && !Actor.IsStunned && _actionTrigger.enabled == false) {
                        m_chargeUpTimer += Time.deltaTime;
                        if (m_chargeUpTimer >= HitChargeTime) {
                            _actionTrigger.enabled = true;
                        }
                    }

                    CustomUpdate();
                }
            }
        }

        protected void ResetCharge() {
            m_chargeUpTimer = 0f;
            if (_actionTrigger != null) {
                _actionTrigger.enabled = false;
            }
        }

        public float GetChargePercentage() {
            // The timer can overshoot by one frame, so values slightly above 1 are possible. For
            // example, 0.6 s charged of a HitChargeTime of 1.2 gives 0.5.
            return m_chargeUpTimer/HitChargeTime;
        }

        public float GetRemainingDurationPercentage() {
            // Falls from 1 toward 0; for example, 3 s left of a Duration of 10 gives 0.3, and the
            // last frame can go just below 0.
            return _durationTimer /Duration;
        }

        protected override void CustomHandleAnimationEvent(AnimationEventTypes p_eventType,
            Input.CharacterAction p_eventSource) {
            switch (p_eventType) {
                case AnimationEventTypes.ExecuteAction:
                    ExecuteSpecialMoveAction();
                    break;

                case AnimationEventTypes.FinishMechanic:
                    FinishSpecialMoveAction();
                    break;
            }
        }

        public virtual void StartSpecialMoveAction(Component p_triggerActor) {
            // Marks the secondary action and broadcasts the action with whatever component was
            // hit; subclasses call this first.
            Actor.SecondaryAction = Input.CharacterAction.SpecialMoveAction;

            Signals.Gameplay.OnSpecialMoveAction.Dispatch(Actor, p_triggerActor);
        }

        public virtual void StartSpecialMoveSpawnAction(CharacterActor p_targetActor, Vector3 p_spawnPosition) {
            Actor.SecondaryAction = Input.CharacterAction.SpecialMoveAction;

            Signals.Gameplay.OnSpecialMoveSpawn.Dispatch(Actor, p_targetActor, p_spawnPosition);
        }

        public virtual void ExecuteSpecialMoveAction() {
        }

        public virtual void FinishSpecialMoveAction() {
        }

        protected virtual void CustomUpdate() { }
    }
}
