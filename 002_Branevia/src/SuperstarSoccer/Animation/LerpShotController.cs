/*
 * Moves a field player toward the ball before a kick or header, then triggers the ball action.
 * CanLerpShoot decides eligibility, and StartLerpShot sets up either a high-ball path or a
 * low-ball path, takes ball ownership, dispatches OnLerpShotBegin and enables the component. The
 * high-ball path aims at an impact point predicted from the ball's trajectory at the height of the
 * head pivot sampled from the "headstrike" state. The low-ball path uses the clip length as its
 * time limit. Update aborts as soon as the ball's owner is not this actor's BallOwner.
 * ExecuteFinalAction issues the header or the final action and then disables the component.
 */
namespace Branevia.SuperstarSoccer.Animation
{
    using Actor;
    using Field;
    using Balance.Character;
    using Utilities;
    using Input;
    using Environment;
    using UI;
    using Gameplay;
    using Signals;
    
    using UnityEngine;

    public class LerpShotController : ActorComponent<CharacterActor>
    {
        #region [<VARIABLES>]
        /// <summary>
        /// Passed to Animator.Play as a normalized time, so the pose is sampled 15% of the way
        /// through the headstrike state.
        /// </summary>
        const float HIT_TIME = 0.15f;

        [Header("Standard Ball")]
        public float LerpShotBallMaxDistance = 4f;
        public float LerpShotBallMaxSpeed = 4f;

        public float StandardBallPositionLerpSpeed = 10f;
        public float StandardBallRotationLerpSpeed = 10f;

        /// <summary>
        /// The low-ball approach finishes once the player, before the current step, is within this
        /// distance of the target.
        /// </summary>
        public float StandardBallAcceptableMinPositionVariation = 0.2f;

        [Header("High Ball")]
        public float HighLerpShotBallMaxDistance = 4f;
        public float HighBallPositionLerpSpeed = 10f;
        public float HighBallRotationLerpSpeed = 10f;

        private AnimationClip m_animClip;
        private Vector3 m_shootDirection;
        private bool m_isHighBallStrike;
        /// <summary>
        /// For high balls, only whether this equals Shoot matters: it selects HeadStrike over
        /// HeadPass.
        /// </summary>
        private CharacterAction m_finalAction;

        /// <summary>
        /// After InitializeHighBallLerp, this is an offset from the root, not a world point; the
        /// gizmos add transform.position to it.
        /// </summary>
        private Vector3 m_futureHeadStrikePivotPosition;
        private Vector3 m_futureBallPosition;
        /// <summary>
        /// Counts down to impact, and is decremented only while it is positive.
        /// </summary>
        private float m_timeToImpact;
        /// <summary>
        /// Ensures HandlePrepareHighBallAction fires only once per high-ball lerp.
        /// </summary>
        private bool m_animationStarted;
        private Vector3 m_startCharPosition;
        private float m_lerpTime;
        private Vector3 m_finalCharPosition;
        /// <summary>
        /// Set by SimulateLerpShot so that Update stops as soon as the animation window is reached,
        /// without moving the player.
        /// </summary>
        private bool m_simulatingLerp;
        #endregion [</VARIABLES>]


        #region [<MONOBEHAVIOUR METHODS>]
        private void OnDrawGizmos()
        {
            // The wire sphere shows the low-ball reach around the ball.
            Gizmos.DrawWireSphere(Ball.Instance.transform.position, LerpShotBallMaxDistance);

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(m_futureBallPosition, 0.05f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(m_futureHeadStrikePivotPosition + transform.position, 0.05f);

            Gizmos.color = Color.cyan;
            Gizmos.DrawLine(m_futureHeadStrikePivotPosition + transform.position, transform.position);
        }

        private void Awake()
        {
            enabled = false;
        }

        /// <summary>
        /// Stores the clip as a side effect. A high ball qualifies when it is within range, lands
        /// inside the field and arrives within the clip length; for example, an impact 0.5 s away
        /// with a 0.7 s clip passes. A low ball needs only the distance and speed limits.
        /// </summary>
        public bool CanLerpShoot(bool p_highBall, AnimationClip p_animClip)
        {
            this.m_animClip = p_animClip;
            if (p_highBall)
            {
                if (Vector3.Distance(transform.position, Ball.Instance.transform.position) <= HighLerpShotBallMaxDistance)
                {
                    PhysXPrediction.TrajectorySample result = GetImpactResult();
                    return FieldManager.IsInsideField(result.Position) && result.PositionTime <= m_animClip.length;
                }
                else
                {
                    return false;
                }
            }
            return Vector3.Distance(transform.position, Ball.Instance.transform.position) <= LerpShotBallMaxDistance && Ball.Instance.Velocity.magnitude <= LerpShotBallMaxSpeed;
        }

        /// <summary>
        /// Finds when and where the ball, falling, reaches the height the head pivot has at the hit
        /// pose.
        /// </summary>
        private PhysXPrediction.TrajectorySample GetImpactResult()
        {
            Vector3 ballHandPivotPositionOnImpact = GetPivotPositionOnAnimSample(Actor.ModelInfo.HeadStrikeBallPivot, HIT_TIME);
            return PhysXPrediction.GetTrajectorySampleOnFallingY(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag, ballHandPivotPositionOnImpact.y);
        }

        /// <summary>
        /// Poses layer 0 at the requested state and time, applies it with Update(0f) so that no
        /// time advances, and reads the pivot. It then replays the state that was playing at its
        /// saved normalized time.
        /// </summary>
        private Vector3 GetPivotPositionOnAnimSample(Transform p_pivot, float p_time)
        {
            var animator = Actor.PlayerAnimation.TargetAnimators[0];
            AnimatorStateInfo currentState = animator.GetCurrentAnimatorStateInfo(0);

            animator.Play("headstrike", 0, p_time);
            animator.Update(0f);

            Vector3 result = p_pivot.position;

            animator.Play(currentState.shortNameHash, 0, currentState.normalizedTime);
            animator.Update(0f);

            return result;
        }

        public void StartLerpShot(Vector3 p_kickDirection, AnimationClip p_animClip, CharacterAction p_finalAction)
        {
            this.m_shootDirection = p_kickDirection;
            this.m_shootDirection.y = 0f;
            this.m_animClip = p_animClip;
            this.m_finalAction = p_finalAction;

            // InitializeHighBallLerp and InitializeLowBallLerp set m_timeToImpact, so they must
            // run before m_lerpTime copies it.
            enabled = true;
            m_isHighBallStrike = Ball.Instance.IsHighBall;
            m_animationStarted = false;
            if (m_isHighBallStrike)
            {
                InitializeHighBallLerp();
            }
            else
            {
                InitializeLowBallLerp();
            }
            m_startCharPosition = transform.position;
            m_lerpTime = m_timeToImpact;

            Actor.CurrentAction = (m_isHighBallStrike ? CharacterAction.HighLerp : CharacterAction.LowLerp);
            // The ball is owned from here on; if it changes owner, Update aborts the lerp.
            Ball.Instance.SetOwner(Actor.BallOwner, true, false);
            Signals.Gameplay.OnLerpShotBegin.Dispatch(Actor, m_isHighBallStrike, m_lerpTime);
            DebugMessenger.LogParams<LerpShotController, string>("LERP STARTED: ", this, Actor.name);
        }

        public void SimulateLerpShot(float p_timeToHit, bool p_isHighBall, AnimationClip p_animClip)
        {
            // Low balls are ignored, so only the high-ball countdown and animation trigger are
            // simulated.
            if (!p_isHighBall)
            {
                return;
            }
            m_animClip = p_animClip;

            enabled = true;
            m_isHighBallStrike = p_isHighBall;
            m_animationStarted = false;
            m_lerpTime = p_timeToHit;
            m_timeToImpact = p_timeToHit;
            m_simulatingLerp = true;
        }

        private void InitializeLowBallLerp()
        {
            // For low balls, the clip length serves only as a time limit; the approach itself
            // follows the ball every frame.
            m_timeToImpact = m_animClip.length;
        }

        private void InitializeHighBallLerp()
        {
            // The pivot's horizontal distance from the root node is laid along the shoot
            // direction, keeping the pivot's height, and the root target is the impact point minus
            // that offset. For example, a pivot at (0.3, 1.8, 0.4) with the root at the origin and
            // a shot along +z becomes (0, 1.8, 0.5); a ball at (10, 1.8, 20) then gives (10, 0,
            // 19.5).
            PhysXPrediction.TrajectorySample impactResult = GetImpactResult();
            m_futureBallPosition = impactResult.Position;
            m_timeToImpact = impactResult.PositionTime;

            Vector3 hitKeyMotion = GetPivotPositionOnAnimSample(Actor.ModelInfo.RootMotionNode, HIT_TIME);
            m_futureHeadStrikePivotPosition = GetPivotPositionOnAnimSample(Actor.ModelInfo.HeadStrikeBallPivot, HIT_TIME);
            Vector3 handPositionCopy = m_futureHeadStrikePivotPosition;
            handPositionCopy.y = 0;
            handPositionCopy = (handPositionCopy - hitKeyMotion).magnitude * m_shootDirection.normalized;
            handPositionCopy.y = m_futureHeadStrikePivotPosition.y;
            m_futureHeadStrikePivotPosition = handPositionCopy;

            Vector3 futureKickMotionOffset = -m_futureHeadStrikePivotPosition;
            m_finalCharPosition = m_futureBallPosition + futureKickMotionOffset;
        }

        private void HighBallLerpUpdate()
        {
            // Turns toward the shot direction, not toward the ball.
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(m_shootDirection), Time.deltaTime * HighBallRotationLerpSpeed);
            // The factor is the elapsed fraction of the lerp time, so the move finishes at impact.
            // Vector3.Lerp clamps it at 1.
            transform.position = Vector3.Lerp(m_startCharPosition, m_finalCharPosition, m_lerpTime > 0 ? (m_lerpTime - m_timeToImpact) / m_lerpTime : 1f);

            if (m_timeToImpact <= 0)
            {
                // Impact fires at the interpolated position, which the clamped factor has already
                // brought to the target.
                ExecuteFinalAction(transform.position);
            }
        }

        private void StandardBallLerpUpdate()
        {
            // Zeroing y keeps the facing horizontal.
            Vector3 lookDirection = Ball.Instance.transform.position - transform.position;
            lookDirection.y = 0;
            transform.rotation = Quaternion.Lerp(
                transform.rotation,
                Quaternion.LookRotation(lookDirection),
                Time.deltaTime * StandardBallRotationLerpSpeed
            );

            Transform ballPivot = Actor.ModelInfo.BallPivot;
            Vector3 ballPivotPosition = ballPivot.position;
            Vector3 rootMotionToBallPivotVector = ballPivotPosition - transform.position;
            Vector3 ballPosition = Ball.Instance.transform.position;
            Vector3 prevPosition = transform.position;
            // The target puts the root behind the ball along the shot, at the distance between the
            // root and the ball pivot. For example, a 0.6 gap, a ball at (5, 0, 5) and a shot
            // along +x give (4.4, 0, 5).
            Vector3 finalPosition = ballPosition - m_shootDirection.normalized * rootMotionToBallPivotVector.magnitude;

            transform.position = Vector3.Lerp(transform.position, finalPosition, Time.deltaTime * StandardBallPositionLerpSpeed);

            if (Vector3.Distance(prevPosition, finalPosition) <= StandardBallAcceptableMinPositionVariation || m_timeToImpact <= 0)
            {
                ExecuteFinalAction(finalPosition);
            }
        }
        #endregion [</MONOBEHAVIOUR METHODS>]


        #region [<PUBLIC METHODS>]
        private void ExecuteFinalAction(Vector3 p_position, bool p_abort = false)
        {
            DebugMessenger.LogParams<LerpShotController, CharacterAction, string>("Acceptable! ExecuteFinalAction: ", this, m_finalAction, "!");
            if (!p_abort)
            {
                // A normal finish snaps the position and the exact shot facing. The ball action is
                // requested even when the call is an abort.
                transform.position = p_position;
                transform.rotation = Quaternion.LookRotation(m_shootDirection);
            }

            // A high lerp always ends in a header; any other lerp passes on the given action with
            // the actor's lerp shot strength stat.
            if (Actor.CurrentAction == CharacterAction.HighLerp)
            {
                Actor.BallOwner.ExecuteBallAction(m_finalAction == CharacterAction.Shoot ? CharacterAction.HeadStrike : CharacterAction.HeadPass, false, false);
            }
            else
            {
                Actor.BallOwner.ExecuteBallAction(m_finalAction, Actor.DataProvider.GetStat(CharacterStat.LerpShotStrength));
            }
            enabled = false;
        }

        private void OnDisable()
        {
            m_timeToImpact = 0;
            DebugMessenger.LogParams<LerpShotController, string>("LERP ENDED: ", this, Actor.name);
        }

        private void Update()
        {
            // Checked before anything else, so losing the ball stops the lerp in the same frame.
            if (Ball.Instance.Owner != Actor.BallOwner)
            {
                ExecuteFinalAction(transform.position, true);
                return;
            }

            if (m_timeToImpact > 0)
            {
                m_timeToImpact -= Time.deltaTime;
            }

            if (m_isHighBallStrike)
            {
                // A high ball waits without moving until the remaining time fits inside the clip;
                // for example, with a 1.2 s impact and a 0.8 s clip, it waits 0.4 s.
                if (m_timeToImpact <= m_animClip.length)
                {
                    if (!m_animationStarted)
                    {
                        m_animationStarted = true;
                        Actor.PlayerAnimation.HandlePrepareHighBallAction();
                    }

                    if (m_simulatingLerp)
                    {
                        m_simulatingLerp = false;
                        enabled = false;
                    }
                    else
                    {
                        HighBallLerpUpdate();
                    }
                }
            }
            else
            {
                StandardBallLerpUpdate();
            }
        }
        #endregion [</PUBLIC METHODS>]
    }
}
