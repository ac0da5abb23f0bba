/*
 * Moves a goalkeeper so that a hand pivot from a sampled defense animation meets the predicted
 * ball position at the interception time, then lowers the model back to the ground during a
 * recovery phase. A caller checks CanLerpDefend and then calls StartLerpDefense, which picks a
 * palm or catch sample, sets animator parameters, computes the target root position and enables
 * the component. Update counts down one shared timer and dispatches on the actor's current action:
 * DefenseLerp moves and turns the keeper, DefenseRecovery lowers the model, and any other action
 * disables the component. OnDisable clears the stored targets and resets the model height.
 */
namespace Branevia.SuperstarSoccer.Animation
{
    using Field;
    using Actor;
    using AI;
    using Balance;
    using Utilities;
    using Input;
    using UI;
    using Gameplay;

    using UnityEngine;

    public class LerpDefenseController : ActorComponent<CharacterActor>
    {
        #region [<VARIABLES>]
        /// <summary>
        /// Sample tables for the palm and catch reactions, each looked up by jump direction and
        /// jump height.
        /// </summary>
        public DefenseAnimationData PalmAnimationData;
        public DefenseAnimationData CatchAnimationData;

        /// <summary>
        /// Multiplied by Time.deltaTime to give the per-frame rotation blend toward the incoming
        /// ball.
        /// </summary>
        public float RotationLerpSpeed = 10f;

        /// <summary>
        /// Horizontal ball velocity at the start of the defense; the keeper turns to face its
        /// opposite.
        /// </summary>
        private Vector3 m_shoot2dDirection;
        private Vector3 m_futureHandPosition;
        private Vector3 m_futureHandToRootMotionVector;
        private Vector3 m_futureBallPosition;
        /// <summary>
        /// Single countdown used by both phases: time left until interception during the lerp, then
        /// reset to the recovery duration by ExecuteFinalAction.
        /// </summary>
        private float m_timeToImpact;
		private Vector3 m_startCharPosition;
		/// <summary>
		/// Full lerp duration, kept so that the remaining time can be turned into a 0..1 progress
		/// factor.
		/// </summary>
		private float m_lerpTime;
        private float m_recoverDuration;
        /// <summary>
        /// Target root position; its y is overwritten with the model's local height at impact,
        /// which recovery then lowers back to zero.
        /// </summary>
        private Vector3 m_finalCharPosition;
        private Animator m_animator;
        private float m_prepareTime;
        private GoalKeeperAgent.InterceptionData _currentInterceptionData;
        private DefenseAnimationData.DefenseAnimationSample _currentDefenseAnimationSample;
        #endregion [</VARIABLES>]


        #region [<MONOBEHAVIOUR METHODS>]
        /// <summary>
        /// Red marks the predicted ball, green the planned hand and root positions, and yellow the
        /// pivot the model currently reports.
        /// </summary>
        private void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_futureBallPosition, 0.05f);

            Vector3 finalCharPosition = m_finalCharPosition;
            // The hand point is recovered by subtracting the hand-to-root offset from the planned
            // root position.
            Vector3 finalBallHandPosition = -m_futureHandToRootMotionVector + finalCharPosition;

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(finalBallHandPosition, 0.05f);
            Gizmos.DrawLine(finalBallHandPosition, finalCharPosition);

            Gizmos.DrawSphere(finalCharPosition, 0.025f);

            Vector3 actorPosition = Actor.transform.position;
            Vector3 shouldBeBallHandPosition = (Actor.ModelInfo.GetGoalkeeperBallPivot(_currentInterceptionData.JumpDirection, _currentInterceptionData.JumpHeight)).position;

            Gizmos.color = Color.yellow;
            Gizmos.DrawSphere(shouldBeBallHandPosition, 0.05f);
            Gizmos.DrawLine(shouldBeBallHandPosition, actorPosition);
            Gizmos.DrawSphere(actorPosition, 0.025f);
        }

        private void Awake()
        {
            // Stays disabled until StartLerpDefense enables it, so Update does not run the
            // countdown earlier.
            enabled = false;

            if (DebugMessenger.CheckDebugActivation<LerpDefenseController>(this))
            {
                PalmAnimationData.ShowContent();
                CatchAnimationData.ShowContent();
            }
        }

        /// <summary>
        /// A lerp defense is allowed only when the ball reaches the intercept point within the
        /// sample's prepare duration; for example, an intercept at 0.3 s with a 0.4 s prepare
        /// duration passes.
        /// </summary>
        public bool CanLerpDefend(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            DebugMessenger.LogParams<LerpDefenseController, float, float>("{0} <= {1}", this, pInterceptionData.InterceptSample.PositionTime, GetPrepareDuration(pInterceptionData));
            return pInterceptionData.InterceptSample.PositionTime <= GetPrepareDuration(pInterceptionData);
        }

        /// <summary>
        /// Palm uses the palm table, and every other reaction falls through to the catch table.
        /// </summary>
        private float GetPrepareDuration(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            if (pInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Palm)
            {
                return PalmAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight).PrepareDuration;
            }
            return CatchAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight).PrepareDuration;
        }

        private float GetRecoverDuration(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            if (pInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Palm)
            {
                return PalmAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight).RecoverDuration;
            }
            return CatchAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight).RecoverDuration;
        }

		public void StartLerpDefense(GoalKeeperAgent.InterceptionData pInterceptionData)
        {
            _currentInterceptionData = pInterceptionData;

            if (pInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Palm)
            {
                _currentDefenseAnimationSample = PalmAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight);
            }
            else
            {
                _currentDefenseAnimationSample = CatchAnimationData.GetSample(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight);
            }

            m_futureHandPosition = _currentDefenseAnimationSample.FuturePivotPosition;
            var lerpKeyMotion = _currentDefenseAnimationSample.FutureRootMotionNodePosition;

			// Zeroing y keeps the later LookRotation turning the keeper only about the vertical
			// axis.
			m_shoot2dDirection = Ball.Instance.Velocity;
            m_shoot2dDirection.y = 0;
			enabled = true;

            // Only the first target animator receives the reaction and jump parameters; the enums
            // are passed as their integer values.
            var animator = Actor.PlayerAnimation.TargetAnimators[0];

            animator.SetBool("Catch", pInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Catch);
            animator.SetFloat("JumpDirection", ((int)pInterceptionData.JumpDirection));
			animator.SetFloat("JumpHeight", ((int)pInterceptionData.JumpHeight));

            m_futureBallPosition = pInterceptionData.InterceptSample.Position;
            m_timeToImpact = pInterceptionData.InterceptSample.PositionTime;

            // The offset from the hand pivot to the root motion node, rotated into world space by
            // the current facing, is added to the ball point to get the root target. For example,
            // with a hand at (0.5, 1.5, 0), a root at (0, 0, 0), no rotation and the ball at (2,
            // 1.5, 5), the target is (1.5, 0, 5).
            m_futureHandToRootMotionVector = lerpKeyMotion - m_futureHandPosition;
            m_futureHandToRootMotionVector = this.Actor.transform.rotation * m_futureHandToRootMotionVector;
            m_finalCharPosition = m_futureBallPosition + m_futureHandToRootMotionVector;

            m_recoverDuration = GetRecoverDuration(pInterceptionData);

			m_startCharPosition = transform.position;
			// The snapshot is taken after m_timeToImpact is set, so that progress starts at 0.
			m_lerpTime = m_timeToImpact;

            Actor.CurrentAction = CharacterAction.DefenseLerp;
            DebugMessenger.LogParams<LerpDefenseController, string>("LERP DEFENSE STARTED: ", this, Actor.name);
        }
        #endregion [</MONOBEHAVIOUR METHODS>]


        #region [<PRIVATE METHODS>]
        private void DefenseLerpUpdate()
        {
			if (m_shoot2dDirection != Vector3.zero)
			{
				transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(-m_shoot2dDirection), Time.deltaTime * RotationLerpSpeed);
			}

            // With a 0.5 s lerp and 0.2 s remaining, the factor is 0.6. Vector3.Lerp and
            // Mathf.Lerp clamp it, so a negative remaining time still gives the final position.
            float lerpFactor = 1f - m_timeToImpact / m_lerpTime;
            transform.position = Vector3.Lerp(m_startCharPosition, m_finalCharPosition, lerpFactor);
            // Only high jumps lift the model itself, raising its local y toward the target height
            // in step with the root.
            if (_currentInterceptionData.JumpHeight == GoalKeeperAgent.JumpHeightType.High)
            {
                Vector3 charModelCurrentLocalPosition = Actor.ModelInfo.transform.localPosition;
                charModelCurrentLocalPosition.y = Mathf.Lerp(0, m_finalCharPosition.y, lerpFactor);
                Actor.ModelInfo.transform.localPosition = charModelCurrentLocalPosition;
            }

            // At impact, the keeper snaps to the target and hands over to recovery.
            if (m_timeToImpact <= 0)
            {
                ExecuteFinalAction(m_finalCharPosition);
            }
        }

        private void DefenseRecoveryUpdate()
        {
            // The countdown now holds the recovery time left, so the factor runs from 0 to 1 over
            // the recovery duration.
            float lerpFactor = 1f - m_timeToImpact / m_recoverDuration;
            Vector3 charModelCurrentLocalPosition = Actor.ModelInfo.transform.localPosition;
            charModelCurrentLocalPosition.y = Mathf.Lerp(m_finalCharPosition.y, 0, lerpFactor);
            Actor.ModelInfo.transform.localPosition = charModelCurrentLocalPosition;
			
            if (m_timeToImpact <= 0)
            {
                // The height is forced to exactly 0 before disabling, so the clamped lerp leaves
                // no leftover height.
                Vector3 charModelResetLocalPosition = Actor.ModelInfo.transform.localPosition;
                charModelResetLocalPosition.y = 0;
                Actor.ModelInfo.transform.localPosition = charModelResetLocalPosition;
                enabled = false;
            }
        }
        #endregion [</PRIVATE METHODS>]


        #region [<PUBLIC METHODS>]
        private void ExecuteFinalAction(Vector3 p_position, bool p_abort = false)
        {
            // A normal finish snaps to the position, locks the animation facing toward the
            // incoming ball, restarts the countdown for recovery and records the model height to
            // lower from. An aborted call keeps the position and the countdown as they are.
            if (!p_abort)
            {
                transform.position = p_position;

                Actor.PlayerAnimation.LockOnDirection(-m_shoot2dDirection);

                m_timeToImpact = m_recoverDuration;
                m_finalCharPosition.y = Actor.ModelInfo.transform.localPosition.y;
            }

            // The action is changed only while still in DefenseLerp, so it does not overwrite an
            // action set elsewhere.
            if (Actor.CurrentAction == CharacterAction.DefenseLerp)
            {
                Actor.CurrentAction = CharacterAction.DefenseRecovery;
            }
        }

        private void OnDisable()
        {
            m_futureBallPosition = Vector3.zero;
            m_futureHandToRootMotionVector = Vector3.zero;
            m_finalCharPosition = Vector3.zero;
            m_timeToImpact = 0;

            // The null check guards against the actor or model being gone when the component is
            // disabled during teardown.
            if (Actor != null && Actor.ModelInfo != null)
            {
                Vector3 charModelResetLocalPosition = Actor.ModelInfo.transform.localPosition;
                charModelResetLocalPosition.y = 0;
                Actor.ModelInfo.transform.localPosition = charModelResetLocalPosition;
            }
            DebugMessenger.LogParams<LerpDefenseController, string>("LERP DEFENSE ENDED: ", this, Actor.name);
        }

        private void Update()
        {
            // Decremented before the dispatch, so both phases see the time that has already passed
            // this frame.
            m_timeToImpact -= Time.deltaTime;

            switch (Actor.CurrentAction)
            {
                case CharacterAction.DefenseLerp:
                    // Once anyone owns the ball, the lerp ends at the current position; it counts
                    // as aborted only when the owner is not this actor's BallOwner.
                    if (Ball.Instance.Owner != null)
                    {
                        ExecuteFinalAction(transform.position, Ball.Instance.Owner != Actor.BallOwner);
                    }
                    else
                    {
                        DefenseLerpUpdate();
                    }
                    break;
                case CharacterAction.DefenseRecovery:
                    DefenseRecoveryUpdate();
                    break;
                default:
                    enabled = false;
                    break;
            }
        }

        #endregion [</PUBLIC METHODS>]
    }
}
