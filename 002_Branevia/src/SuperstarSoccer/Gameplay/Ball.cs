/*
 * A singleton ball that owns its Rigidbody and tracks who holds it, passes and shots, and a
 * goalkeeper interception countdown. Possession changes go through SetOwner. Giving the ball an
 * owner parents it to that owner's BallPivot and makes the body kinematic; clearing the owner
 * unparents it and hands it back to physics. Pass, Shoot, Loose and the rebound methods all leave
 * the ball loose through ReleaseBall. Pass works out a lead point and a flight time, then starts a
 * coroutine that watches the flight until someone takes the ball or the pass is aborted. Update
 * runs the interception countdown and smooths the visual child, LateUpdate caches velocity and
 * keeps the ball on the field and above the ground, and events are dispatched through Signals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay {
  [RequireComponent(typeof(Rigidbody))]
  public class Ball : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake, so the last Ball to awake is the one exposed;
    /// CalculateAdvancedPassPosition reads it through this property.
    /// </summary>
    public static Ball Instance { get; private set; }

    [Header("Cooldown")]
    public float PassCooldownTime;

    public float PerfectShotAdditionalPower;

			/// <summary>
			/// Visual child whose position HandlePositionTransfer smooths toward the physics body;
			/// VisualReference falls back to this transform when it is null.
			/// </summary>
			public Transform TargetToSetFilteredPosition;
			/// <summary>
			/// Receives the body's rotation in HandleRotationTransfer, filtered while physics
			/// drives the ball and copied directly while kinematic.
			/// </summary>
			public Transform TargetToTransferRotation;
			/// <summary>
			/// Its right axis is pointed along MoveDirection in HandleRotationTransfer.
			/// </summary>
			public Transform TransformToKeepAlignedWithTrajectory;

    /// <summary>
    /// Set by Pass and Shoot and reduced by deltaTime in Update; it may end slightly below zero,
    /// which IsInCooldown treats as finished.
    /// </summary>
    float m_cooldownTime;
    public bool IsInCooldown { get { return m_cooldownTime > 0f; } }

    BallOwner m_owner;
		/// <summary>
		///   The current owner of the ball
		/// </summary>
		public BallOwner Owner {
			get { return m_owner;}
			// PreviousValidOwner changes only when the outgoing owner is non-null, while
			// PreviousOwner always takes the outgoing value, null included. Example: A holds the
			// ball and it is released, then B takes it. After the release PreviousValidOwner and
			// PreviousOwner are both A. After B's pickup PreviousOwner is null, PreviousValidOwner
			// is still A, and LastValidOwner is B.
			private set {
        
        if (m_owner != null) {
          PreviousValidOwner = m_owner;
        }
				PreviousOwner = m_owner;
				m_owner = value;

        // Any real owner ends the wait for kickoff; ReleaseBall also clears the flag.
        if (m_owner != null) {
          WaitingForKickoff = false;
          LastValidOwner = m_owner;
        }

			}
		}
		
    BallOwner m_passTarget;
    /// <summary>
    ///   The target of the pass, if the ball is being passed at the moment
    /// </summary>
    public BallOwner PassTarget {
      get { return m_passTarget; }
      set {
        // The guard keeps the log to actual changes.
        if (value != m_passTarget) {
          DebugMessenger.Log<Ball>("+++++++++++++++++++++++++++++ PassTarget changed to " + value, this);
          m_passTarget = value;
        }
      }
    }

		public bool WaitingForKickoff { get; private set; }
		public BallOwner PreviousOwner { get; private set; }
		/// <summary>
		///   The last "legal" owner of the ball (not the receiver of the pass).
		/// </summary>
		public BallOwner PreviousValidOwner { get; private set; }
    /// <summary>
    ///   The last "legal" owner of the ball (not the receiver of the pass).
    /// </summary>
    public BallOwner LastValidOwner { get; private set; }
    
    /// <summary>
    /// Set by Pass to the ground-level lead point, reset to zero by FinishPass, and drawn as a
    /// gizmo.
    /// </summary>
    public Vector3 PassInterceptionPosition { get; private set; }
    /// <summary>
    /// ShootVector and ShootPosition are written by every ReleaseBall, not only shots, and both are
    /// zeroed when SetOwner hands the ball to a non-null owner.
    /// </summary>
    public Vector3 ShootVector { get; private set; }
    public Vector3 ShootPosition { get; private set; }
    public bool LastShootWasHeadstrike { get; private set; }
    public bool LastShootWasChip { get; private set; }
    public float ExtraPower { get; set; }

    /// <summary>
    /// Undefined until someone has held the ball since the last Reset.
    /// </summary>
    public FieldSide LastTeamWithBall {
      get { return LastValidOwner != null
          ? LastValidOwner.Team
          : FieldSide.Undefined; }
    }

    public FieldSide PreviousOwnerTeam {
      get { return PreviousOwner != null
          ? PreviousOwner.Team 
          : FieldSide.Undefined; }
    }
    
    /// <summary>
    ///   Returns the "normalized" velocity of the ball.
    /// </summary>
    public Vector3 MoveDirection {
      get { return m_lastVelocity.normalized; }
    }

    /// <summary>
    ///   Returns the current position of the ball.
    /// </summary>
    public Vector3 Position {
      get { return transform.position; }
    }

    /// <summary>
    ///   Returns the drag of the Rigidbody attatched to the ball.
    /// </summary>
    public float RigidBodyDrag {
      get { return m_rigidBody.drag; }
    }

    public Rigidbody RigidBody { get { return m_rigidBody; } }
    
    /// <summary>
    ///   Returns the velocity of the ball.
    /// </summary>
    public Vector3 Velocity {
      // Returns the cached value from LateUpdate or ReleaseBall, not the live Rigidbody velocity;
      // while the ball is held it follows the owner's movement velocity.
      get { return m_lastVelocity; }
    }

    public Vector3 HorizontalVelocity {
      get {
        var originalVelocity = Velocity;
        originalVelocity.y = 0f;
        return originalVelocity;
      }
    }

    public float Radius {
      get { return m_collider.radius; }
    }

    Rigidbody m_rigidBody;
    SphereCollider m_collider;

    /// <summary>
    /// True only after the pass coroutine has set PassTarget and ReleaseBall has cleared the owner,
    /// and stays true until someone takes the ball or FinishPass clears the target.
    /// </summary>
    public bool IsPassing {
      get {
        return PassTarget != null
               && Owner == null;
      }
    }
    
    /// <summary>
    /// False when a pass starts and true once its interception time runs out; SetOwner reads it to
    /// decide whether a teammate of the target, or anyone on a high pass, may take the ball.
    /// </summary>
    public bool AnyoneCanGetPass { get; private set; }
    
    public bool IsPassingHigh { get; private set; }
    public bool IsPerfectPass { get; private set; }
    /// <summary>
    /// Treats the ball as a shot when it is loose, not being passed, above 0.5 m, moving, and was
    /// last held by someone other than a goalkeeper.
    /// </summary>
    public bool IsShooting {
      get {
        return Owner == null
               && IsPassing == false
               && IsPassingHigh == false
               && transform.position.y > 0.5f
               && Velocity.magnitude > 0f
               && LastValidOwner != null
               && !LastValidOwner.Actor.IsGoalKeeper;
      }
    }

    /// <summary>
    /// Captured in Start and restored by Reset.
    /// </summary>
    Vector3 m_startPosition;
    Quaternion m_startRotation;

    public float OwnerSetDampingStrength = 2.0f;
    public float PositionFilterStrength = 2.0f; /// < Should always be a positive number
    public float RotationFilterStrength = 2.0f; /// < Should always be a positive number

    Vector3 m_lastPosition;
    Vector3 m_lastVelocity;

    [Header("Prettyness and juiciness parameters")]
    public float BallFlightExponent = 0.7f;
    public float BallFlightHeightVariationMeters = 0.2f;
    public float BallFlightCurveVariationPercent = 0.15f;

    public AnimationCurve PassRotationSpeed = AnimationCurve.Linear(10f, 500f, 20f, 2500f);

    Vector3 m_defaultScale;

    public Transform VisualReference {
      get { return TargetToSetFilteredPosition != null ? TargetToSetFilteredPosition : transform; }
    }
    
    /// <summary>
    /// &amp;&amp; binds tighter than ||, so this is true when the height is strictly between the
    /// two limits or a high pass is underway. With the defaults of 1 and 3, a ball at y = 2 counts
    /// and a ball at y = 3 does not.
    /// </summary>
    public bool IsHighBall {
      get { return (MinHighBallY < transform.position.y && transform.position.y < MaxHighBallY) || IsPassing && IsPassingHigh; }
    }
    
    bool IsBallFlying {
      get { return m_ballFlightCR != null; }
    }
    /// <summary>
    /// Assigned by Pass and cleared only by FinishPass, so IsBallFlying means a flight was started
    /// and not yet finished through FinishPass.
    /// </summary>
    Coroutine m_ballFlightCR = null;
    
    [Header("Alternative Flight")] [SerializeField]
    public float MinHighBallY = 1f;

    [SerializeField]
    public float MaxHighBallY = 3f;

    /// <summary>
    /// LateUpdate clamps a loose, non-kinematic ball to this speed.
    /// </summary>
    [SerializeField]
    public float MaxSpeed = 20f;
    
    [Header("Alternative Advanced Pass")]
    [SerializeField]
    public float PassInitialMaxTime = 1f;
    
    [SerializeField]
    public float MaxDistanceReceiverWillRun = 5;
    
    [SerializeField]
    public float PassBalanceMultiplier = 1;
    
    [SerializeField]
    public float MinPassDistancePercentage = 0.8f;
    
    [SerializeField]
    public float MaxPassTimeFallBack = 3;
    
    [SerializeField]
    public float InputDirectionInfluence = 0.5f;

    [SerializeField]
    public float ShootCooldownTime = 0.3f;
    
    [Header("Debug")]
    public float GizmoRadius = 0.1f;

    /// <summary>
    /// Computed by Pass and used by the flight routine as its starting timer.
    /// </summary>
    private float _interceptionTime = 0.5f;

    public bool IsSetForGKInterception { get { return _goalInterceptor != null; } }

    /// <summary>
    /// An interceptor together with a positive remaining time arms the goalkeeper countdown;
    /// ResetInterception sets these to null and -1.
    /// </summary>
    BallOwner _goalInterceptor = null;
    float _goalInterceptionOriginalTime = 0;
    float _goalInterceptionTime = 0;
    float _currentPositionFilterStrength = 0f;
    
    #region Unity methods
    /// <summary>
    /// The collider may sit on a child and provides Radius; the default scale is kept so LateUpdate
    /// can undo scale picked up from parents.
    /// </summary>
    void Awake () {
      Instance = this;
      m_rigidBody = (Rigidbody)GetComponent (typeof(Rigidbody));
      m_collider = GetComponentInChildren<SphereCollider>();
      m_defaultScale = transform.localScale;
    }
    void Start () {
      m_startPosition = transform.position;
      m_startRotation = transform.rotation;
      // Starts the ball at its start pose, with no owner, waiting for kickoff.
      Reset ();
    }

    void OnEnable () {
      Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
    }

    void OnDisable () {
      Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
    }

    /// <summary>
    /// Clears the owner with force and no network event, so a pass in flight is aborted instead of
    /// being treated as caught; the countdown is disarmed as well.
    /// </summary>
    void HandleGoalScored (FieldSide p_team, CharacterActor p_character) {
      SetOwner (null, false, true);
      ResetInterception ();
    }

    /// <summary>
    /// The offset from the owner's pivot at pickup; LateUpdate decays it to zero so the ball glides
    /// onto the pivot.
    /// </summary>
    Vector3 m_currentInterpolationOffset = Vector3.zero;
    Vector3 m_lastTransferredPosition = Vector3.zero;
    Quaternion m_lastTransferredRotation = Quaternion.identity;

    /// <summary>
    /// Three modes. A forced update snaps the visual onto the ball. While kinematic, the local
    /// offset eases toward zero. Under physics, the visual lerps from its last rendered spot toward
    /// the body; the first frame after a kinematic spell only records the position, because the
    /// stored one was zeroed.
    /// </summary>
    void HandlePositionTransfer (bool p_forceUpdate = false) {
      if (TargetToSetFilteredPosition != null) {
        if (p_forceUpdate) {
          m_lastTransferredPosition = Vector3.zero;
          TargetToSetFilteredPosition.localPosition = Vector3.zero;
        } else {
          if (m_rigidBody.isKinematic) {
            m_lastTransferredPosition = Vector3.zero;
            TargetToSetFilteredPosition.localPosition = Vector3.Lerp(TargetToSetFilteredPosition.localPosition, Vector3.zero, PositionFilterStrength * Time.deltaTime);
          } else {
            if (m_lastTransferredPosition != Vector3.zero) {
              if (_goalInterceptionTime > 0f) {
                // While the goalkeeper countdown runs, the strength rises as time runs out.
                // Example: with a strength of 2 and a quarter of the time left, it is about
                // 750000, so Vector3.Lerp's clamped factor reaches 1 and the visual snaps to the
                // body; at the start of the countdown it is 2, giving about 0.033 per frame at 60
                // fps.
                _currentPositionFilterStrength = Mathf.Lerp(999999f, PositionFilterStrength, _goalInterceptionTime / _goalInterceptionOriginalTime);
              } else {
                _currentPositionFilterStrength = PositionFilterStrength;
              }


              TargetToSetFilteredPosition.position = Vector3.Lerp(m_lastTransferredPosition, transform.position, _currentPositionFilterStrength * Time.smoothDeltaTime);
            }
            m_lastTransferredPosition = TargetToSetFilteredPosition.position;
          }
        }
      }
    }

    /// <summary>
    /// alignedWithTrajectory becomes true when the right axis and MoveDirection differ by more than
    /// 0.01 degrees, so the axis is rewritten only when it has drifted. Under physics the rotation
    /// is filtered from the last rendered rotation; while kinematic it is copied directly.
    /// </summary>
    void HandleRotationTransfer () {
      bool alignedWithTrajectory = false;

      if (TransformToKeepAlignedWithTrajectory != null) {
        var angle = Vector3.Angle(TransformToKeepAlignedWithTrajectory.right, MoveDirection);
        if (angle > 0.01f) {
          alignedWithTrajectory = true;
        }
      }

      if (TargetToTransferRotation != null) {
        if (alignedWithTrajectory) {
          TransformToKeepAlignedWithTrajectory.right = MoveDirection;
        }

        if (!m_rigidBody.isKinematic) {
         
	       TargetToTransferRotation.rotation = Quaternion.Lerp(m_lastTransferredRotation, transform.rotation, RotationFilterStrength * Time.deltaTime);
        } else {
          TargetToTransferRotation.rotation = transform.rotation;
        }
        m_lastTransferredRotation = TargetToTransferRotation.rotation;
      } else if (alignedWithTrajectory) {
        TransformToKeepAlignedWithTrajectory.right = MoveDirection;
      }
    }

    /// <summary>
    /// The original time is kept as the divisor for the filter blend in HandlePositionTransfer;
    /// passing a null interceptor disarms the countdown.
    /// </summary>
    public void SetInterception (BallOwner pInterceptor, float pInterceptionTime) {
      _goalInterceptor = pInterceptor;
      _goalInterceptionTime = pInterceptionTime;
      DebugMessenger.Log<Ball>("_goalInterceptionTime: " + _goalInterceptionTime, this);
      _goalInterceptionOriginalTime = pInterceptionTime;
    }

    void ResetInterception () {
      SetInterception (null, -1);
    }

    /// <summary>
    /// Once the time reaches zero, PickupBall(true) is called on every Update. Only
    /// ResetInterception disarms the countdown, and SetOwner and HandleGoalScored call it.
    /// </summary>
    void CheckInterception (float pDeltaTime) {
      if (IsSetForGKInterception) {
        _goalInterceptionTime -= pDeltaTime;
        DebugMessenger.Log<Ball>("_goalInterceptionTime countdown: " + _goalInterceptionTime, this);
        if (_goalInterceptionTime <= 0) {
          if(!_goalInterceptor.CanPickBall) {
            DebugMessenger.Log<Ball>("GK CAN'T PICK THE BALL.", this);
          }
          DebugMessenger.LogError<Ball>("INTERCEPTION", this);
          _goalInterceptor.PickupBall(true);
        }
      }
    }

    void Update () {
      // Runs before the position transfer so the filter blend uses this frame's remaining time.
      CheckInterception (Time.deltaTime);
      HandlePositionTransfer ();

      if (m_cooldownTime > 0f) {
        m_cooldownTime -= Time.deltaTime;
      }
    }

    /// <summary>
    /// Caches velocity three ways. A loose physics ball has its speed clamped to MaxSpeed, then its
    /// body velocity is stored. A loose kinematic ball derives velocity from the position change
    /// since the last frame. A held ball uses the owner's velocity, except below 0.1 m/s, where the
    /// last value is kept so MoveDirection holds its heading.
    /// </summary>
    void LateUpdate () {
      var deltaPos = transform.position - m_lastPosition;
      if (Owner == null) {
        if (!m_rigidBody.isKinematic) {
          if(m_rigidBody.velocity.magnitude > MaxSpeed)
            m_rigidBody.velocity = m_rigidBody.velocity.normalized * MaxSpeed;
          
          m_lastVelocity = m_rigidBody.velocity;
        } else {
          m_lastVelocity = deltaPos/Time.deltaTime;
          m_lastPosition = transform.position;        
        }

      } else {
        var velocity = Owner.Actor.CharacterMovement.Velocity;
        if (velocity.sqrMagnitude > 0.01f) {
          m_lastVelocity = velocity;
        }
      }

      // Undoes scale inherited from a parent. Example: a default y of 1 and a lossy y of 2 give a
      // correction of 0.5, which halves the local scale.
      var currentScale = transform.lossyScale;
      if ((currentScale - m_defaultScale).sqrMagnitude > 0.01f) {
        var correction = m_defaultScale.y / currentScale.y;
        transform.localScale = correction * transform.localScale;
      }
      
      // A loose kinematic ball is lifted to at least 0.2 m and always constrained to the field. A
      // loose physics ball is snapped back only when it is more than 0.5 m outside the allowed
      // volume, leaving small overlaps to physics.
      if (Owner == null) {
        if (m_rigidBody.isKinematic) {
          if (transform.position.y < 0.2f) {
            transform.position = new Vector3(transform.position.x, 0.2f, transform.position.z);
          }
          transform.position = FieldManager.ConstrainBall(transform.position);
        } else {
          var validPosition = FieldManager.ConstrainBall(transform.position);

          if (Vector3.Distance (validPosition, transform.position) > 0.5f) {
            transform.position = validPosition;
          }
        }
      } else if(!Owner.Actor.PlayerAnimation.IsLerpingShot) {
        m_currentInterpolationOffset = Vector3.Lerp(m_currentInterpolationOffset, Vector3.zero, OwnerSetDampingStrength * Time.deltaTime);
        if (transform.parent != null) {
          transform.position = transform.parent.position + m_currentInterpolationOffset;
        }

      }

      HandleRotationTransfer ();
      
      // Keeps a loose ball's centre at least one radius above the ground.
      if(transform.position.y < Radius && Owner == null) {
        var newPosition = transform.position;
        newPosition.y = Radius;
        transform.position = newPosition;
      }
    }
    #endregion

    #region State methods
    /// <summary>
    /// FinishPass runs first so PassTarget is null and SetOwner takes no pass branch. The owner
    /// history is cleared after SetOwner because its setter writes to it. WaitingForKickoff is set
    /// last since releasing or picking up the ball clears it.
    /// </summary>
    public void Reset () {
      FinishPass ();
      StopAllCoroutines();

      SetOwner (null, false, false);
      PreviousValidOwner = null;
      PreviousOwner = null;
      LastValidOwner = null;
      transform.position = m_startPosition;
      transform.rotation = m_startRotation;
      m_rigidBody.velocity = Vector3.zero;
      m_rigidBody.angularVelocity = Vector3.zero;

      WaitingForKickoff = true;
    }
		
    /// <summary>
    /// Clears the target, lead point and high-pass flag and stops the flight coroutine;
    /// AnyoneCanGetPass and IsPerfectPass keep their values.
    /// </summary>
    void FinishPass () {
      PassInterceptionPosition = Vector3.zero;
      PassTarget = null;
      IsPassingHigh = false;
      if (IsBallFlying) {
        StopCoroutine (m_ballFlightCR);
        m_ballFlightCR = null;
      }
    }

    /// <summary>
    /// Uses the reference cone of the side opposite the last team with the ball, flattened to the x
    /// axis, so toCone is ±1 along x or zero. The curve evaluation needs a non-null LastValidOwner;
    /// as written the gain then becomes 0, so the result is the target's position.
    /// </summary>
    public Vector3 CalculateAdvancedPassPosition(BallOwner p_target) {
      var advancedPassreferenceCone = Ball.Instance.LastTeamWithBall == FieldSide.Right
        ? MatchController.Instance.LeftSidePositions.AdvancedPassReference
        : MatchController.Instance.RightSidePositions.AdvancedPassReference;
      
      var toCone = advancedPassreferenceCone.position - p_target.transform.position;
      toCone.y = 0;
      toCone.z = 0;
      toCone.Normalize();

      float distanceToTarget = Vector3.Distance(transform.position, p_target.transform.position);
      
      var passGain = LastValidOwner.AdvancedPassDistanceCurve.Evaluate(distanceToTarget);
      passGain = 0;
      
      return p_target.transform.position + toCone * passGain;
    }

    /// <summary>
    /// Works on the ground plane. The receiver moves a fraction InputDirectionInfluence of the way
    /// toward the point returned for it on the passer's facing line, capped at
    /// MaxDistanceReceiverWillRun. Example: passer at the origin facing +z, receiver at (4,0,6),
    /// and a returned point of (0,0,6): the direction is (-2,0,0) and the goal is (2,0,6).
    /// </summary>
    private Vector3 AlternativeAdvancedPassPosition(BallOwner pBallOwner, BallOwner pPassTarget)
    {
        var ballPosition = pBallOwner.transform.position;
        var ballDirection = pBallOwner.transform.forward;
        
        var playerPosition = pPassTarget.transform.position;

        ballPosition.y   = 0;
        ballDirection.y = 0;
        playerPosition.y = 0;

        Vector3 projection = Math3d.ProjectPointOnLine(ballPosition, ballDirection, playerPosition);

        Vector3 direction = projection - playerPosition;

        direction = direction * InputDirectionInfluence;

        
        var moveGoal  = playerPosition + Vector3.ClampMagnitude(direction, MaxDistanceReceiverWillRun);
        
        var pointToPointDistance = (moveGoal - pBallOwner.transform.position).magnitude;
        
        var pointToPlayerDistance = (moveGoal - pPassTarget.transform.position).magnitude;
        
        // If the goal lies nearer the passer than the receiver, the unclamped direction scaled by
        // MinPassDistancePercentage is used instead. In the example the distances are about 6.3
        // and 2, so the goal is kept.
        if (pointToPointDistance < pointToPlayerDistance)
            moveGoal = playerPosition + direction * MinPassDistancePercentage;

        return moveGoal;
    }

    /// <summary>
    /// The time the receiver needs at top speed to reach the point, capped at PassInitialMaxTime.
    /// Example: 3 m at 6 m/s gives 0.5 s; 12 m gives 2 s, which is capped to 1 s by default.
    /// </summary>
    float GetInterceptionTime (BallOwner pPassTarget, Vector3 pPassInterceptionPosition) {
      var playerPosition    = pPassTarget.transform.position;
      playerPosition.y = 0;

      return Mathf.Min((pPassInterceptionPosition-playerPosition).magnitude / pPassTarget.Actor.CharacterMovement.MaxSpeed, PassInitialMaxTime);
    }

    void OnDrawGizmos () {
      Gizmos.DrawSphere(PassInterceptionPosition, GizmoRadius);
    }
    
    #endregion

    #region Actions
    /// <summary>
    /// The flight time is the smaller of the receiver's time and distance/strength ×
    /// PassBalanceMultiplier. Dividing the displacement by that time gives a velocity, which is
    /// tilted by p_shotAngle degrees about a horizontal axis and then capped. Example: 10 m,
    /// strength 20, multiplier 1, receiver time 1 s gives min(1, 0.5) = 0.5 s and a speed of 20,
    /// within the cap.
    /// </summary>
    public void Pass(BallOwner pBallOwner, BallOwner pPassTarget, float p_shotStrength, float p_shotAngle, float p_height, bool p_highPass, bool p_isPerfectPass)
    {
      // Stops any earlier flight coroutine before a new one starts.
      FinishPass ();
      
      IsPassingHigh = p_highPass;
      IsPerfectPass = p_isPerfectPass;
      
      PassInterceptionPosition = AlternativeAdvancedPassPosition(pBallOwner,pPassTarget);
      
      _interceptionTime = GetInterceptionTime (pPassTarget, PassInterceptionPosition);
      
      var toTargetVector = PassInterceptionPosition - transform.position;

      _interceptionTime = Mathf.Min (_interceptionTime, toTargetVector.magnitude / p_shotStrength * PassBalanceMultiplier);

      toTargetVector /= _interceptionTime;

      toTargetVector = Quaternion.AngleAxis (p_shotAngle, Vector3.Cross (toTargetVector, Vector3.up)) * toTargetVector;
      
      var shotVector = Vector3.ClampMagnitude (toTargetVector, p_shotStrength * (p_highPass ? 1f : PassBalanceMultiplier));

      Signals.Gameplay.OnPassActionBegin.Dispatch(pBallOwner, pPassTarget);

      m_ballFlightCR = StartCoroutine (AlternativeBallFlightRoutine (pPassTarget, shotVector));

      m_cooldownTime = PassCooldownTime;
    }

    /// <summary>
    /// PassTarget is set before the release, so IsPassing turns true the moment the owner is
    /// cleared. The loop runs once per frame while the ball is loose, so any accepted SetOwner ends
    /// it. Example: with an interception time of 0.5 and a fallback of 3, anyone may take the ball
    /// after 0.5 s, and the pass aborts 3.5 s after release.
    /// </summary>
    IEnumerator AlternativeBallFlightRoutine (BallOwner p_target, Vector3 p_shotVector) {
      PassTarget = p_target;

      AnyoneCanGetPass = false;
      
      ReleaseBall (p_shotVector);

      
      var timer = _interceptionTime;
      var passInterception2dPosition = PassInterceptionPosition;
      var this2dPosition = transform.position;
      passInterception2dPosition.y = this2dPosition.y = 0;
      var distanceToTravel = Vector3.Distance (this2dPosition, passInterception2dPosition);
      
      while (Owner == null) {
  
        string debug = string.Empty;



        timer -= Time.deltaTime;
        var interceptionTimeIsOver = timer < 0f;
        var passTimeIsOver = timer < -MaxPassTimeFallBack;
        debug += "timer: " + timer + "\n";

        var last2dPosition = m_lastPosition;
        last2dPosition.y = 0;
        var distanceTravelled = Vector3.Distance (this2dPosition, last2dPosition);
        distanceToTravel -= distanceTravelled;
        
        debug += "distanceToTravel: " + distanceToTravel + "\n";

        var passTargetIsStunned = PassTarget.Actor.IsStunned;
        debug += "IsStunned: " + PassTarget.Actor.IsStunned;

        var passTargetIsTackling = PassTarget.Actor.IsTackling;
        debug += "IsTackling: " + PassTarget.Actor.IsTackling;

        
        if (DebugMessenger.CheckDebugActivation<Ball> (this)) {
          Debug.Log(debug);
        }

        if (interceptionTimeIsOver) {
          AnyoneCanGetPass = true;
        }
										
        if (passTargetIsStunned || passTimeIsOver || passTargetIsTackling) {
          AbortPass ();
          break;
        }

        yield return null;

      }
						

    }

    /// <summary>
    ///   Call this method when the pass has just finished but for some reason the pass target didn't get a hold of the ball:
    ///     - The pass target got stunned or started tackling;
    ///     - Ball stayed a longer time than the pass time allows.
    /// </summary>
    void AbortPass () {
      // Both endings go through FinishPass before dispatching, so listeners see the pass state
      // already cleared.
      DebugBall ("AbortPass");
      FinishPass ();

      Signals.Gameplay.OnPassActionAbort.Dispatch ();
    }
		
    void PassSuccess (FieldSide p_team, BallOwner p_owner, BallOwner p_target) {
      DebugBall ("PassSuccess");
      FinishPass ();
      
      Signals.Gameplay.OnPassSuccess.Dispatch (p_team, p_owner, p_target);
    }
    
    /// <summary>
    /// Moves the ball to the origin first, so the release starts from the shooter's point.
    /// </summary>
    public void Shoot (Vector3 p_direction, Vector3 p_origin, bool p_isPerfect, bool p_isChip, bool p_isHeadStrike) {
      transform.position = p_origin;
      Shoot (p_direction, p_isPerfect, p_isChip, p_isHeadStrike);
    }
    
    public void Shoot (Vector3 p_velocity, bool p_isPerfect, bool p_isChip, bool p_isHeadStrike) {
      
      // Dispatched before the release, while the ball still has its owner; OnShootBall follows
      // once it is loose.
      Signals.Gameplay.OnBeforeShoot.Dispatch(LastValidOwner, p_isPerfect);
      
      LastShootWasHeadstrike = p_isHeadStrike;
      LastShootWasChip = p_isChip;

      ReleaseBall (p_velocity);

			Signals.Gameplay.OnShootBall.Dispatch(LastValidOwner, p_velocity, p_isPerfect, p_isChip);

			m_cooldownTime = ShootCooldownTime;
    }
    
    public void ReleaseBall (Vector3 p_velocity, Vector3 p_origin) {
      transform.position = p_origin;
			ReleaseBall (p_velocity);
    }

    /// <summary>
    /// Clears the owner without a network event. Zeroing the velocity before a VelocityChange force
    /// makes the resulting velocity equal p_velocity whatever the mass. The spin axis is
    /// horizontal, perpendicular to the planar velocity, and scaled by speed, so a purely vertical
    /// release gets no spin.
    /// </summary>
    public void ReleaseBall (Vector3 p_velocity) {
      // Release the ball
      SetOwner (null, false);

      // Give the initial velocity and spin
      m_rigidBody.velocity = Vector3.zero;
      m_rigidBody.AddForce (p_velocity, ForceMode.VelocityChange);

      Debug.DrawLine (transform.position, transform.position + p_velocity, Color.magenta, 1.0f);
      
      m_lastVelocity = p_velocity; // Prevents the ball to think it's not moving in the first state
      var planarVelocity = p_velocity;
      planarVelocity.y = 0f;
      var rotationAxis = Vector3.Cross (planarVelocity, Vector3.up).normalized;
      m_rigidBody.AddTorque (rotationAxis * -50000000f * p_velocity.magnitude, ForceMode.VelocityChange);
      
      ShootVector = p_velocity;
      ShootPosition = transform.position;
      WaitingForKickoff = false;
    }

    /// <summary>
    /// Re-releases with the cached Velocity; for a held ball that is the owner's movement velocity.
    /// </summary>
    public void Loose () {
      ReleaseBall (Velocity);
    }

    /// <summary>
    /// Rebound the ball according to a normal vector.
    /// If you want the angle to rebound to be positive, consider using "-p_normal" as the parameter.
    /// </summary>
    /// <param name="p_normal">Normal to rebound with, based on ball velocity.</param>
    /// <param name="p_factor">Rebound strength.</param>
    public void Rebound (Vector3 p_normal, float p_factor = 1.0f) {
      // Reflects the cached Velocity, not the live body velocity.
      ReleaseBall (p_factor * Vector3.Reflect(Velocity, p_normal));
    }
    /// <summary>
    /// Rebound the ball towards a direction.
    /// </summary>
    /// <param name="p_direction">Rebound direction.</param>
    /// <param name="p_factor">Rebound strength.</param>
    public void ReboundTowards (Vector3 p_direction, float p_factor = 1.0f) {
      ReleaseBall(p_factor * p_direction);
    }
    #endregion

    void DebugBall (string p_msg) {
      DebugMessenger.Log<Ball>(p_msg, this);
    }

    #region Owner methods

    /// <summary>
    /// Giving the current owner again does nothing. While a pass is in flight: the target completes
    /// it; a forced change aborts it; a teammate of the target, or anyone on a high pass, is
    /// accepted only after AnyoneCanGetPass and is otherwise ignored with the pass still running;
    /// anyone else, such as an opponent on a ground pass, aborts it and takes the ball.
    /// </summary>
    public void SetOwner (BallOwner p_newOwner, bool p_sendNetworkEvent = true, bool p_force = false) {
      
      DebugBall ("Set Owner: " + p_newOwner + "\n currentOwner: " + Owner + "\n lastOwner: " + PreviousOwner);

      if (Owner == p_newOwner) {
        DebugBall ("Do nothing.");
        return;
      } else if (IsPassing) {

        if (p_newOwner != null) {
          if (p_newOwner == PassTarget) {
            // Setting new owner after pass
            PassSuccess (PassTarget.Team, PreviousValidOwner, PassTarget);

          } else if (p_force) {
            AbortPass ();
					
          } else if ((p_newOwner != PassTarget && p_newOwner.Team == PassTarget.Team) || (IsPassingHigh && p_newOwner.Team != PassTarget.Team)) { // This means "any other civilian player from the pass target team" or "any player to high ball"
            if (AnyoneCanGetPass) {
              AbortPass ();
            }
            else {
              return;
            }
          } else {
            AbortPass ();
          }
        } else {
          AbortPass ();
        }
        
      }

      // Every accepted change disarms the goalkeeper countdown.
      ResetInterception ();

      if(p_newOwner != null) {
        ShootPosition = Vector3.zero;
        ShootVector = Vector3.zero;
      }
	   
      if (p_force && Owner != null && Owner.Actor.IsDoingBallAction) {
	      Owner.Actor.CurrentAction = CharacterAction.None; // abort current ball action (pass or shoot), so ball doesn't change kinematic state and let this function change target to keep ball at player
      }

      Owner = p_newOwner;

      if (p_newOwner != null) {

        // A goalkeeper gets the ball snapped to the pivot with no glide offset, and the visual is
        // forced to match. A palm reaction reverts LastValidOwner, so a palm does not count as
        // possession.
        if (p_newOwner.Actor.IsGoalKeeper) {
          transform.parent = p_newOwner.BallPivot;
          m_currentInterpolationOffset = Vector3.zero;
          HandlePositionTransfer (true);
          m_rigidBody.isKinematic = true;

          if (p_newOwner.Actor.IsDefending) {
            GoalKeeperAgent gk = p_newOwner.Actor.CharacterAgent as GoalKeeperAgent;
            if (gk.CurrentInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.Palm ||
                gk.CurrentInterceptionData.Reaction == GoalKeeperAgent.DefenseReactionType.PalmFail) {
              DebugMessenger.Log<Ball>("GK Palm. Reverting LastValidOwner.", this);
              RevertLastValidOwner ();
            }
          }

        }
        else if (Owner.Actor.PlayerAnimation.IsLerpingShot) {
          m_rigidBody.isKinematic = false; // if the ball is being shot, set it to non-kinematic so force can be applied
        }
        else {
          // A field player keeps the current world offset, which LateUpdate then decays onto the
          // pivot.
          transform.parent = p_newOwner.BallPivot;
          m_currentInterpolationOffset = transform.position - transform.parent.position;
          m_rigidBody.isKinematic = true;
        }
      } else {
        transform.parent = null;
        m_rigidBody.isKinematic = false;
      }
      
      Signals.Gameplay.OnBallOwnerSet.Dispatch(p_newOwner, p_sendNetworkEvent);
			
      // Fires on the first possession since PreviousValidOwner was cleared, or when the two most
      // recent valid owners belong to different teams.
      if (PreviousValidOwner == null || ( PreviousValidOwner != null && LastValidOwner != null && PreviousValidOwner.Team != LastValidOwner.Team ) ) {
        // dispatching team change signal only when noone had the ball or when the team changes
        Signals.Gameplay.OnBallPossessionChange.Dispatch(LastValidOwner.Team, LastValidOwner, PreviousValidOwner);
      }

    }
    
    /// <summary>
    /// Steps back only one owner; it does not restore any earlier history.
    /// </summary>
    public void RevertLastValidOwner () {
      LastValidOwner = PreviousValidOwner;
    }

    void OnCollisionEnter (Collision p_collision) {
      // The collision impulse magnitude is forwarded to wall and ground listeners; other tags are
      // ignored.
      float impulse = p_collision.impulse.magnitude;
      if (p_collision.gameObject.CompareTag ("StadiumWall")) {
        Signals.Environment.OnBallHitWall.Dispatch (impulse);
      } else if (p_collision.gameObject.CompareTag ("Ground")) {
        Signals.Environment.OnBallHitGround.Dispatch (impulse);
      }
    }

    

    #endregion

    /// <summary>
    /// Gets the position which the Ball will be in a specific amount of time in the future.
    /// </summary>
    /// <param name="p_deltaTime">Delta time.</param>
    /// <returns>Position.</returns>
    public Vector3 GetFuturePosition(float p_deltaTime) {
      // Linear extrapolation from the live Rigidbody velocity, with no gravity or drag. Example:
      // (0,1,0) moving at (10,0,0) gives (5,1,0) after 0.5 s.
      var position = transform.position + m_rigidBody.velocity * p_deltaTime;
      return position;
    }

    /// <summary>
    /// Calculates the time it takes for the ball to reach a certain position.
    /// </summary>
    /// <param name="p_position">Target position.</param>
    /// <returns>Time.</returns>
    public float GetTimeToReachPosition(Vector3 p_position) {
      // Straight-line distance over the cached speed, ignoring direction. Example: 10 m at 20 m/s
      // gives 0.5 s; at zero speed the float division yields infinity.
      var distance = Vector3.Distance(transform.position, p_position);
      var time = distance / Velocity.magnitude;
      return time;
    }
  }

}
