/*
 * Runs a goalkeeper's decisions each frame while the match timer runs. Update picks work from the
 * actor's current action; in the idle and positioning states DefenseUpdate flattens the ball, goal
 * and keeper onto the ground plane, predicts where the ball passes closest to the keeper, and
 * builds an InterceptionData that says whether to shuffle along the goal line, run out, tackle or
 * play a dive animation. ExecuteInterception stores that data, moves or turns the keeper and
 * signals it to other peers, who replay it through ExecuteRemoteInterception. Whether a save
 * succeeds depends on a chance roll made in advance and renewed each time it is used.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.AI
{
	public class GoalKeeperAgent : CharacterAgent
	{
		#region Data Declarations

		/// <summary>
		/// None means no dive was decided. Catch and Palm count as saves; Fail and PalmFail are
		/// misses. Palm and PalmFail make OnBallOwnerSet rebound the ball.
		/// </summary>
		public enum DefenseReactionType
		{
			None, Catch, Palm, Fail, PalmFail
		}

		public enum JumpDirectionType
		{
			/// <summary>
			/// The values run from -1 to 1, so Center is 0 and is what a new InterceptionData
			/// starts with.
			/// </summary>
			Left = -1, Center, Right
		}

		public enum JumpHeightType
		{
			Low = -1, Middle, High
		}

		public enum InterceptionType
		{
			None, Walking, Running, LerpDefense, Tackle
		}

		/// <summary>
		/// This struct is passed whole through the OnGKDefenseReaction signal. A default value has
		/// Type None, Reaction None, JumpDirection Center and JumpHeight Middle.
		/// </summary>
		[System.Serializable]
		public struct InterceptionData
		{
			public PhysXPrediction.TrajectorySample InterceptSample;
			public InterceptionType Type;
			public DefenseReactionType Reaction;
			public Vector3 PalmReboundVector;
			public JumpHeightType JumpHeight;
			public JumpDirectionType JumpDirection;
		}
		#endregion

		#region Inspector Declarations
		public GoalKeeperModel Model;
		public GameObject TackleStunTrigger;

		[Header("Debug Only")]
		public DefenseReactionType ForcedReaction;
		/// <summary>
		/// ExecuteInterception moves this to every executed intercept position, so it has to be
		/// assigned.
		/// </summary>
		public Transform InterceptionPointMark;

		/// <summary>
		/// Gates the per-frame threat and area logs. The out-of-reach and reaction logs run without
		/// it.
		/// </summary>
		public bool DeepDebug;
		#endregion

		#region Variable Declarations

		/// <summary>
		/// Start copies these positions once with y set to zero, so moving them later does not
		/// change the cached 2d values.
		/// </summary>
		[Header("World References")]
		public Transform GoalBackPoint;
		public Transform LeftPole;
		public Transform RightPole;

		// Core Variables
		private float _currentChanceRoll;

		// 2d Position Auxiliars
		private Vector3 _ball2dPosition;
		/// <summary>
		/// These hold ground-plane copies (y = 0), so every distance and line test below ignores
		/// height.
		/// </summary>
		private Vector3 _ball2dVelocity;
		private Vector3 _leftPole2dPosition;
		private Vector3 _rightPole2dPosition;
		private Vector3 _this2dPosition;
		private Vector3 _goalBackPoint2dPosition;
		private Vector3 _goalBackPointToBall2dVector;

		// Control Auxiliars
		private float _forwardAnimationMoveSpeed;
		private float _lateralAnimationMoveSpeed;
		/// <summary>
		/// Counts down only while the action is Stun; OnBallOwnerSet loads it after a star-ball
		/// palm.
		/// </summary>
		private float _stunTimer;
		private float _defenseRecoveryTimer;
		/// <summary>
		/// These are snapshots taken in ExecuteInterception before the keeper moves.
		/// AnimationUpdate turns the difference into blend speeds.
		/// </summary>
		private Vector3 _lastPosition;
		private Vector3 _lastForward;

		#endregion

		#region Custom Getters & Setters

		/// <summary>
		/// Holds the last data passed to ExecuteInterception. OnBallOwnerSet reads it to choose a
		/// rebound, and AnimationUpdate reads its Type.
		/// </summary>
		public InterceptionData CurrentInterceptionData { get; private set; }

		#endregion

		#region MonoBehaviour

		private void Start()
		{
			// Calculation Auxiliars
			_leftPole2dPosition = LeftPole.position;
			_leftPole2dPosition.y = 0f;
			_rightPole2dPosition = RightPole.position;
			_rightPole2dPosition.y = 0f;
			_goalBackPoint2dPosition = GoalBackPoint.position;
			_goalBackPoint2dPosition.y = 0f;

			// Signals
			Signals.Gameplay.OnBallOwnerSet.AddListener(OnBallOwnerSet);
			// The listeners are removed in OnDestroy rather than OnDisable because the component
			// disables itself while it holds the ball and still has to hear the next owner change
			// to enable itself again.
			Signals.Gameplay.OnTackleKnockdown.AddListener(HandleTackleKnockdown);

			// A roll must exist before the first save decision, which reads it without checking.
			RollNextChance();
		}


		private void OnDestroy()
		{
			// Signals
			Signals.Gameplay.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
			Signals.Gameplay.OnTackleKnockdown.RemoveListener(HandleTackleKnockdown);
		}

		// GK Tackle Stun Event
		void HandleTackleKnockdown(CharacterActor p_stunner, CharacterActor p_stunned)
		{
			// Acts only when this keeper did the knockdown; if the knocked-down character held the
			// ball, it goes to the keeper's BallOwner.
			if (p_stunner == Actor)
			{
				if (p_stunned.HasBall)
				{
					Ball.Instance.SetOwner(p_stunner.BallOwner, true, false);
				}
			}
		}

		// Sends a float from 0 to 1.0
		private void RollNextChance()
		{
            // Only the local side or an offline game draws a value in [0, 1] and broadcasts it for
            // its team. Elsewhere the value is held until SetNextRoll stores one.
            if (Actor.IsLocalFieldPlayerOrEnemyGK || !MatchController.GameIsNetworked)
            {
                SetNextRoll(Random.Range(0f, 1.0f));
                Signals.Gameplay.OnGKChanceRoll.Dispatch(Actor.Team, _currentChanceRoll);
            }
		}

        public void SetNextRoll(float pRoll)
		{
            _currentChanceRoll = pRoll;
		}

		#endregion

		#region Defense Calculations

		private void Update2dPositions()
		{
			_this2dPosition = transform.position;
			_this2dPosition.y = 0;

			// While someone owns the ball, the owner's position stands in for the ball's.
			_ball2dPosition = Ball.Instance.Owner != null ? Ball.Instance.Owner.transform.position : Ball.Instance.transform.position;
			_ball2dPosition.y = 0;

			_ball2dVelocity = Ball.Instance.Velocity;
			_ball2dVelocity.y = 0;

			// The Walking placement uses this as the line from the goal back point through the
			// ball.
			_goalBackPointToBall2dVector = _ball2dPosition - _goalBackPoint2dPosition;
		}

		/// <summary>
		/// Starts from the base or high-ball chance and subtracts penalties for jump distance, shot
		/// speed and fiery ball. For example, 0.8 − 2 × 0.05 − 20 × 0.01 − 0 = 0.5. A roll of 0.6
		/// gives Fail. A roll of 0.3 gives Catch if PalmDefenseChanceRange is 0.2, and a roll of
		/// 0.1 gives Palm. The palm test only splits rolls that already passed the total.
		/// </summary>
		DefenseReactionType GetDefenseReactionByChance(Vector3 p_interceptionPoint)
		{
			// The distance is measured from the keeper's full 3d position to the flat point, so
			// the keeper's own height adds to the penalty.
			float distancePenalty = Vector3.Distance(transform.position, p_interceptionPoint) * Model.PenaltyPerJumpDistanceUnit;
			float velocityPenalty = Model.PenaltyPerShootStrengthPoint * Ball.Instance.Velocity.magnitude;
			float fireBallPenalty = FieryBallSystem.GetDefenseChancePenalty();

			float roll = _currentChanceRoll;
			// The stored roll is used once and replaced right away, so each decision draws a fresh
			// value.
			RollNextChance();

			float baseDefenseChance = Ball.Instance.IsHighBall ? Model.HighBallDefenseChance : Model.BaseDefenseChance;

			float totalDefenseChance = baseDefenseChance - distancePenalty - velocityPenalty - fireBallPenalty;
			if (roll < totalDefenseChance)
			{
				if (roll < Model.PalmDefenseChanceRange)
				{
					return DefenseReactionType.Palm;
				}
				return DefenseReactionType.Catch;
			}
			return DefenseReactionType.Fail;
		}

		/// <summary>
		/// For Palm, the sum of the ball direction and the keeper-to-intercept direction is
		/// reflected with the keeper's forward as the normal, then scaled by ball speed and (1 −
		/// ImpactAbsorption). The sum is not normalised, so its length (0 to 2) also scales the
		/// result. Any other reaction sends the ball up at 45° along its flat direction. Speed 10
		/// with PalmFailImpactAbsorption 0.5 gives a length of 5.
		/// </summary>
		Vector3 GetPalmReboundVector(InterceptionData pInterceptionData)
		{
			Vector3 ballVelocity2d = _ball2dVelocity;
			Vector3 palmDirection = (pInterceptionData.InterceptSample.Position - transform.position).normalized;
			palmDirection.y = 0;

			Vector3 reboundVelocity2d = Vector3.zero;
			if (pInterceptionData.Reaction == DefenseReactionType.Palm)
			{
				reboundVelocity2d = Vector3.Reflect(ballVelocity2d.normalized + palmDirection.normalized, transform.forward) * ballVelocity2d.magnitude;
				reboundVelocity2d *= (1.0f - Model.ImpactAbsorption);
			}
			else
			{
				reboundVelocity2d = (ballVelocity2d.normalized + Vector3.up).normalized * ballVelocity2d.magnitude;
				reboundVelocity2d *= (1.0f - Model.PalmFailImpactAbsorption);
			}

			return reboundVelocity2d;
		}

		/// <summary>
		/// This is called on every owner change, but only the branch for this keeper's own
		/// BallOwner applies the stored reaction.
		/// </summary>
		private void OnBallOwnerSet(BallOwner p_owner, bool p_networkEvent)
		{
			if (p_owner != null && p_owner == Actor.BallOwner)
			{
				if (CurrentInterceptionData.Reaction == DefenseReactionType.Palm || CurrentInterceptionData.Reaction == DefenseReactionType.PalmFail)
				{
					// A keeper that took the ball by tackling keeps it; only a dive with Palm or
					// PalmFail bounces it away at once.
					if (Actor.CurrentAction != CharacterAction.Tackle)
					{
						// Somente knockdown na bola quando estiver defendendo
						Actor.BallPicker.ReboundTowards(CurrentInterceptionData.PalmReboundVector, 0.0f);

						// A star-ball palm stuns the keeper for JumpStunDuration. Update then
						// counts it down into DefenseRecovery.
						if (FieryBallSystem.StarBallActive)
						{
							_stunTimer = Model.JumpStunDuration;
							Actor.CurrentAction = CharacterAction.Stun;
						}

						Signals.Environment.OnBallHitCharacter.Dispatch(Ball.Instance.Velocity.magnitude, Actor);
					}
				}

				// Every reaction except Fail dispatches here, including None.
				if (CurrentInterceptionData.Reaction != DefenseReactionType.Fail)
				{
					Signals.Gameplay.OnDefenseSuccess.Dispatch(Actor.Team, CurrentInterceptionData.Reaction);
				}

				// Without a defense reaction, clear the current action
				if (CurrentInterceptionData.Reaction == DefenseReactionType.None && Actor.CurrentAction != CharacterAction.Tackle)
				{
					Actor.CurrentAction = CharacterAction.None;
				}
			}

			// Disable GK while it holds the ball
			enabled = (Ball.Instance.Owner != Actor.BallOwner);
		}

		#endregion

		#region Debug & Assistance

		/// <summary>
		/// When the keeper disables itself after winning the ball, it turns to face the world
		/// origin. The speed call moves the blend values only one smoothing step toward zero.
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable();
			Actor.PlayerAnimation.SetHasBall(Ball.Instance.Owner == Actor.BallOwner);
			Actor.PlayerAnimation.FaceDirection(Vector3.zero - transform.position, true);
			SetAnimationMoveSpeeds(0, 0);
		}

		/// <summary>
		/// Before Start runs, the cached goal back point is still zero, so the two circles centre
		/// on the world origin in edit mode.
		/// </summary>
		private void OnDrawGizmos()
		{
			Gizmos.color = Color.red;
			Gizmos.DrawLine(transform.position + transform.right * Model.MaxJumpDistance, transform.position - transform.right * Model.MaxJumpDistance);
			Gizmos.color = Color.yellow;
			Gizmos.DrawLine(transform.position + transform.right * Model.WillRunAfter, transform.position - transform.right * Model.WillRunAfter);
			Gizmos.color = Color.green;
			Gizmos.DrawLine(transform.position + transform.right * Model.LimitToNotMove, transform.position - transform.right * Model.LimitToNotMove);
			Gizmos.color = Color.blue;
			Gizmos.DrawLine(transform.position, transform.position + Vector3.up * Model.MaxJumpHeight);
			Gizmos.color = Color.cyan;
			Gizmos.DrawSphere(transform.position + Vector3.up * Model.HighBallHeight, 0.05f);
			Gizmos.color = Color.grey;
			Gizmos.DrawSphere(transform.position + Vector3.up * Model.LowBallHeight, 0.05f);
			Gizmos.color = Color.blue;
			Gizmos.color = Color.yellow;

			Gizmos.color = Color.yellow;
			Gizmos.DrawWireSphere(_goalBackPoint2dPosition, Model.DistanceFromGoal);
			Gizmos.color = Color.red;
			Gizmos.DrawWireSphere(_goalBackPoint2dPosition, Model.MaxRunDistanceFromGoal);
		}

		private bool IsBallAGoalThreat()
		{
			bool ballIsFree = Ball.Instance.Owner == null;

			// The Left team's goal lies toward negative x, so a ball moving that way is coming at
			// it. The Right team's goal lies toward positive x.
			bool ballIsComingTowardsMyField = (Actor.Team == FieldSide.Left && _ball2dVelocity.x < 0f) || (Actor.Team == FieldSide.Right && _ball2dVelocity.x > 0f);

			if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallAGoalThreat] ballIsFree: {0}", this, ballIsFree); }
			if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallAGoalThreat] ballIsComingTowardsMyField: {0}", this, ballIsComingTowardsMyField); }

			// Ball is a threat if locally it is free and its shot towards our goal
			if (ballIsFree && ballIsComingTowardsMyField)
			{
				// Check if the shoot line interseccts our goal line
				Vector3 goalIntersection = Vector3.zero;
				// The goal line runs from the left pole toward the right pole, and the shot line
				// is the ball's flat velocity. The boolean from Math3d decides the threat.
				bool ballIsGoingTowardsGoal = Math3d.LineLineIntersection(out goalIntersection,
																		  _leftPole2dPosition,
																		  _rightPole2dPosition - _leftPole2dPosition,
																		  _ball2dPosition,
																		  _ball2dVelocity);

				if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallAGoalThreat] ballIsGoingTowardsGoal: {0}", this, ballIsGoingTowardsGoal); }

				return ballIsGoingTowardsGoal;
			}

			return false;
		}

		/// <summary>
		/// Compares squared distances from the ball to two points: where the predicted trajectory
		/// reaches the ground, and the keeper's projection onto the flight line. A nearer landing
		/// means the ball bounces before it reaches the keeper.
		/// </summary>
		private bool IsBallHittingGroundBeforeGK()
		{
			Vector3 pointInLine = Math3d.ProjectPointOnLine(_ball2dPosition, _ball2dVelocity.normalized, _this2dPosition);
			PhysXPrediction.TrajectorySample floorSample = PhysXPrediction.GetTrajectorySampleAtGround(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag);

			Vector3 floorInterceptDeltaPosition = floorSample.Position - _ball2dPosition;
			Vector3 closestInterceptDeltaPosition = pointInLine - _ball2dPosition;

			if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallHittingGroundBeforeGK] : {0}", this, floorInterceptDeltaPosition.sqrMagnitude < closestInterceptDeltaPosition.sqrMagnitude); }

			return floorInterceptDeltaPosition.sqrMagnitude < closestInterceptDeltaPosition.sqrMagnitude;
		}

		private PhysXPrediction.TrajectorySample GetInterceptionSample()
		{
			// The keeper's position is projected onto the ball's flat flight line. The prediction
			// then returns the trajectory sample nearest that point in XZ, with height and time,
			// using the ball's drag.
			Vector3 pointInLine = Math3d.ProjectPointOnLine(_ball2dPosition, _ball2dVelocity.normalized, _this2dPosition);
			return PhysXPrediction.GetTrajectorySampleOnClosestXZPosition(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag, pointInLine);
		}

		private bool IsBallInsideMyAreaAndNotWithMyTeam()
		{
			// The range is a circle of MaxRunDistanceFromGoal around the goal back point. It is
			// true for a free ball or an opponent's ball.
			bool ballIsInsideMyActionRange = Vector3.Distance(_goalBackPoint2dPosition, _ball2dPosition) <= Model.MaxRunDistanceFromGoal;
			bool ballIsNotWithMyTeam = Ball.Instance.Owner == null ||
									   Ball.Instance.Owner.Team != Actor.Team;

			if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallInsideMyAreaAndNotWithMyTeam] ballIsInsideMyActionRange: {0} ", this, ballIsInsideMyActionRange); }
			if (DeepDebug) { DebugMessenger.LogParams<GoalKeeperAgent, bool>("[IsBallInsideMyAreaAndNotWithMyTeam] ballIsNotWithMyTeam: {0} ", this, ballIsNotWithMyTeam); }

			return ballIsInsideMyActionRange && ballIsNotWithMyTeam;
		}

		private JumpDirectionType GetJumpDirection(Vector3 pIntercept2dPoint, float pIntercept2dDistance)
		{
			// A positive signed value is reported as Right. The side only matters once the
			// distance exceeds LimitToNotMove. With a limit of 0.5, 0.4 gives Center and 1.2 gives
			// a side.
			float distanceLeftOrRight = Math3d.SignedDotProduct(transform.forward, pIntercept2dPoint - _this2dPosition, Vector3.up);
			bool side = distanceLeftOrRight > 0;
			if (pIntercept2dDistance > Model.LimitToNotMove)
			{
				return side ? JumpDirectionType.Right : JumpDirectionType.Left;
			}
			return JumpDirectionType.Center;
		}

		private JumpHeightType GetJumpHeight(PhysXPrediction.TrajectorySample pInterceptSample)
		{
			// Low is tested first, so if LowBallHeight were above HighBallHeight a height under
			// both would still count as Low.
			bool isLowBall = pInterceptSample.Position.y < Model.LowBallHeight;
			bool isHighBall = pInterceptSample.Position.y > Model.HighBallHeight;
			if (isLowBall || isHighBall)
			{
				return isLowBall ? JumpHeightType.Low : JumpHeightType.High;
			}
			return JumpHeightType.Middle;
		}

		private DefenseReactionType GetDefenseReaction(PhysXPrediction.TrajectorySample pInterceptSample,
													   Vector3 pIntercept2dPoint,
													   float pIntercept2dDistance,
													   JumpDirectionType pJumpDirection)
		{
			// Calculate Jump Speed
			DefenseReactionType defenseReaction;
			// The required flat speed is distance over time to arrival. For example, 3 units in
			// 0.5 s needs 6; with MaxJumpSpeed 5 that is a Fail. If both values are zero the
			// quotient is NaN, every comparison fails, and the ball is treated as reachable.
			float jumpSpeed2d = pIntercept2dDistance / pInterceptSample.PositionTime;

			if (pInterceptSample.Position.y > Model.MaxJumpHeight ||
				pIntercept2dDistance > Model.MaxJumpDistance ||
				jumpSpeed2d > Model.MaxJumpSpeed)
			{
				// Goal Keeper won't defend
				defenseReaction = DefenseReactionType.Fail;
				DebugMessenger.Log<GoalKeeperAgent>("[GetDefenseReaction] Out of reach fail.", this);
				if (pInterceptSample.Position.y > Model.MaxJumpHeight) { DebugMessenger.LogParams<GoalKeeperAgent, float, float>("[GetDefenseReaction] JumpHeight Required: {0} > GK MaxJumpHeight: {1}", this, pInterceptSample.Position.y, Model.MaxJumpHeight); }
				if (pIntercept2dDistance > Model.MaxJumpDistance) { DebugMessenger.LogParams<GoalKeeperAgent, float, float>("[GetDefenseReaction] Distance Required: {0} > GK MaxJumpDistance: {1}", this, pIntercept2dDistance, Model.MaxJumpDistance); }
				if (jumpSpeed2d > Model.MaxJumpSpeed) { DebugMessenger.LogParams<GoalKeeperAgent, float, float>("[GetDefenseReaction] Speed Defense Required: {0} > GK MaxJumpSpeed: {1}", this, jumpSpeed2d, Model.MaxJumpSpeed); }
			}
			else
			{
				// Client is able to move to the position
				// GK has a deterministic chance to intercept it

				if (Ball.Instance.Velocity.magnitude > Model.MinBallSpeedForDefense)
				{
					// Shots above MinBallSpeedForDefense go to the roll. Slower balls are caught
					// outright and leave the stored roll unused.
					defenseReaction = GetDefenseReactionByChance(pIntercept2dPoint);
				}
				else
				{
					defenseReaction = DefenseReactionType.Catch;
				}

				// Any fiery level above zero turns a clean catch into a palm, so the ball always
				// bounces away.
				if (FieryBallSystem.CurrentLevel > 0 && defenseReaction == DefenseReactionType.Catch)
				{
					defenseReaction = DefenseReactionType.Palm;
					DebugMessenger.Log<GoalKeeperAgent>("[GetDefenseReaction] StarBall defense.", this);
				}

				if (defenseReaction == DefenseReactionType.Fail)
				{
					// With PalmFailOnlyOnCenter set, only centre dives turn a miss into a
					// PalmFail; side misses stay Fail.
					if (!Model.PalmFailOnlyOnCenter || pJumpDirection == JumpDirectionType.Center)
					{
						defenseReaction = DefenseReactionType.PalmFail;
						DebugMessenger.Log<GoalKeeperAgent>("[GetDefenseReaction] PalmFail.", this);
					}
				}
			}

			if (ForcedReaction != DefenseReactionType.None)
			{
				defenseReaction = ForcedReaction;
			}

			return defenseReaction;
		}

		/// <summary>
		/// Evaluates a dive first, then falls back to running or tackling only when no reaction was
		/// chosen. Otherwise the result stays Walking with Reaction None.
		/// </summary>
		private InterceptionData GetInterceptionData(PhysXPrediction.TrajectorySample pInterceptSample)
		{
			// Initial requirements
			InterceptionData interceptionData = new InterceptionData();
			interceptionData.InterceptSample = pInterceptSample;
			interceptionData.Type = InterceptionType.Walking;

			// =====================================
			// 		Evaluate LERP Defense
			// =====================================
			bool ballIsAGoalThreat = (IsBallAGoalThreat() && !IsBallHittingGroundBeforeGK());
			// This is a separate draw made on every call, apart from the shared chance roll.
			// Against an owned ball the chase decision is re-rolled each frame, so a ChaseChance
			// of 0.1 means about one frame in ten.
			float chasceChanceRoll = Random.Range(0f, 1f);
			bool ballIsInsideMyAreaAndNotWithMyTeam = (IsBallInsideMyAreaAndNotWithMyTeam() && (Ball.Instance.Owner == null || chasceChanceRoll < Model.ChaseChance));

			// Only the side that passes IsLocalFieldPlayerOrEnemyGK works out dives. The other
			// side gets them through ExecuteRemoteInterception.
			if (ballIsAGoalThreat && Actor.IsLocalFieldPlayerOrEnemyGK)
			{
				Vector3 intercept2dPoint = new Vector3(interceptionData.InterceptSample.Position.x, 0, interceptionData.InterceptSample.Position.z);
				// A flat intercept at exactly the origin is treated as having no usable sample.
				if (intercept2dPoint != Vector3.zero)
				{
					float intercept2dDistance = Vector3.Distance(_this2dPosition, intercept2dPoint);
					// =====================================
					// 		Find Type of Defense
					// =====================================
					interceptionData.JumpDirection = GetJumpDirection(intercept2dPoint, intercept2dDistance);
					interceptionData.JumpHeight = GetJumpHeight(interceptionData.InterceptSample);

					// If no animation fits this direction and height, Reaction stays None and the
					// running check below may take over.
					if (Actor.PlayerAnimation.CanLerpDefend(interceptionData))
					{
						// Player has animation for this intercept
						// SET LerpDefense Type on Data
						interceptionData.Type = InterceptionType.LerpDefense;

						// ============================
						// Evaluate GK Defense Reaction
						// ============================
						interceptionData.Reaction = GetDefenseReaction(interceptionData.InterceptSample, intercept2dPoint, intercept2dDistance, interceptionData.JumpDirection);

						// Only apply JumpCorrection when GK fails and jumps left or right (center has no direction to correct)
						if (interceptionData.Reaction == DefenseReactionType.Fail && interceptionData.JumpDirection != JumpDirectionType.Center)
						{
							// A sideways miss is shortened to at most half of MaxJumpDistance, and
							// its time is fixed. With MaxJumpDistance 4 and MaxJumpSpeed 8, the
							// dive covers up to 2 units and lands at 0.5 s.
							interceptionData.InterceptSample.Position = transform.position + Vector3.ClampMagnitude(interceptionData.InterceptSample.Position - transform.position, Model.MaxJumpDistance * 0.5f);
							interceptionData.InterceptSample.PositionTime = Model.MaxJumpDistance / Model.MaxJumpSpeed;
						}

						// The rebound is worked out for every dive reaction, but it is only used
						// when the reaction is Palm or PalmFail.
						interceptionData.PalmReboundVector = GetPalmReboundVector(interceptionData);
					}
				}
			}

			// =====================================
			// 		Evaluate Running Defense
			// =====================================
			if (interceptionData.Reaction == DefenseReactionType.None && ballIsInsideMyAreaAndNotWithMyTeam)
			{
				interceptionData.Type = InterceptionType.Running;

				// Calculate position where ball comes to ground instead of closest position
				if (Ball.Instance.IsHighBall)
				{
					// A high ball is chased to where it lands. Otherwise the target is where the
					// ball will be one frame ahead.
					interceptionData.InterceptSample = PhysXPrediction.GetTrajectorySampleAtGround(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag);
				}
				// Or Calculate from current ball position in next frame
				else
				{
					interceptionData.InterceptSample = PhysXPrediction.GetTrajectorySampleAtTime(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag, Time.deltaTime);
				}

				// For a free ball, a tackle needs MaxDistanceToTackleBall < distance <
				// MinDistanceToTackleBall (for example 0.3 < d < 1.5). Against a carrier, any
				// distance above 0 and below MinDistanceToTackleCharacter qualifies.
				float tackleMinDistance = Ball.Instance.Owner != null ? Model.MinDistanceToTackleCharacter : Model.MinDistanceToTackleBall;
				float tackleMaxDistance = Ball.Instance.Owner != null ? 0.0f : Model.MaxDistanceToTackleBall;
				if (Vector3.Distance(_ball2dPosition, _this2dPosition) < tackleMinDistance && Vector3.Distance(_ball2dPosition, _this2dPosition) > tackleMaxDistance)
				{
					interceptionData.Type = InterceptionType.Tackle;
				}
			}

			return interceptionData;
		}

		/// <summary>
		/// Keeps the sender's Type, Reaction and intercept sample, but recomputes direction and
		/// height from this keeper's own position so the dive animation fits locally.
		/// </summary>
		public void ExecuteRemoteInterception(InterceptionData pInterceptionData)
		{
			Update2dPositions();

			Vector3 intercept2dPoint = new Vector3(pInterceptionData.InterceptSample.Position.x, 0f, pInterceptionData.InterceptSample.Position.z);
			float intercept2dDistance = Vector3.Distance(_this2dPosition, intercept2dPoint);
			pInterceptionData.JumpDirection = GetJumpDirection(intercept2dPoint, intercept2dDistance);
			pInterceptionData.JumpHeight = GetJumpHeight(pInterceptionData.InterceptSample);

			DebugMessenger.Log<GoalKeeperAgent>("ExecuteRemoteInterception received.", this);

			ExecuteInterception(pInterceptionData);
		}

		private void DebugInterception(InterceptionData pInterceptionData)
		{
			if (!DebugMessenger.CheckDebugActivation<GoalKeeperAgent>(this))
			{
				return;
			}

			string debugString = string.Empty;
			debugString += pInterceptionData.Reaction + " ";
			debugString += pInterceptionData.JumpHeight + " ";
			debugString += pInterceptionData.JumpDirection;
			DebugMessenger.Log<GoalKeeperAgent>(debugString, this);
		}

		private void ExecuteInterception(InterceptionData pInterceptionData)
		{
			// This is stored first so OnBallOwnerSet and AnimationUpdate see the data even if the
			// keeper takes the ball during this frame.
			CurrentInterceptionData = pInterceptionData;

			if (pInterceptionData.Reaction != DefenseReactionType.None || pInterceptionData.Type == InterceptionType.Tackle)
			{
				DebugInterception(pInterceptionData);
				// Only the side that passes this check broadcasts the decision.
				if (Actor.IsLocalFieldPlayerOrEnemyGK)
				{
					Signals.Gameplay.OnGKDefenseReaction.Dispatch(Actor.Team, CurrentInterceptionData);
				}
			}

			// The snapshot is taken before any movement below, so LateUpdate measures this frame's
			// step.
			_lastPosition = transform.position;
			_lastForward = transform.forward;

			Vector3 intercept2dPoint = pInterceptionData.InterceptSample.Position;
			intercept2dPoint.y = 0;

			float intercept2dDistance = Vector3.Distance(_this2dPosition, intercept2dPoint);

			// GK will rotate towards ball when not location locked
			bool gkIsNotLocationLocked = pInterceptionData.Type != InterceptionType.LerpDefense;
			if (gkIsNotLocationLocked)
			{
				Vector3 ballPosition2d = _ball2dPosition - _this2dPosition;
				// When the intercept is close, the keeper faces back along the ball's flight;
				// otherwise it faces the ball. Both branches skip zero vectors, which LookRotation
				// cannot use.
				if (intercept2dDistance > 0f && intercept2dDistance < Model.LimitToNotMove && _ball2dVelocity != Vector3.zero)
				{
					transform.rotation = Quaternion.LookRotation(-_ball2dVelocity);
				}
				else if (ballPosition2d != Vector3.zero)
				{
					transform.rotation = Quaternion.LookRotation(ballPosition2d);
				}
			}

			// Walking keeps the keeper on a line between the goal back point and the ball. Its
			// offset grows as the ball gets closer along x, and the offset is capped at the
			// back-point-to-pole length.
			if (pInterceptionData.Type == InterceptionType.Walking)
			{
				Actor.CurrentAction = CharacterAction.DefenseStance;

				// LimitedProgressionTowardsBall
				Vector3 backPoleSize = (_leftPole2dPosition - _goalBackPoint2dPosition);
				float halfOfGoalWidth = backPoleSize.magnitude;
				Vector3 ballImpactPoint = Vector3.zero;
				Vector3 ballLineVector = _rightPole2dPosition - _leftPole2dPosition;
				Math3d.LineLineIntersection(out ballImpactPoint, _leftPole2dPosition, ballLineVector, _ball2dPosition, _goalBackPointToBall2dVector);

				Vector3 ballImpactDelta = _ball2dPosition - ballImpactPoint;
				Vector3 goalBackPointToImpactPoint = ballImpactPoint - _goalBackPoint2dPosition;

				// Distance to goal progression will be evaluated from the ball proportional distance to the goal size
				float absoluteDistanceFromTarget = Mathf.Abs(_ball2dPosition.x - _leftPole2dPosition.x);
				float startProgressionDistance = Model.DistanceFromGoal;
				float endProgressionDistance = 1.0f;
				float positiveRangeOfProgression = 2.5f;
				float negativeRangeOfProgression = 1.2f;
				// InverseLerp maps |dx| of 2.5 or more to 0 and 1.2 or less to 1. For example,
				// |dx| = 1.85 gives 0.5, and with DistanceFromGoal 0.2 the factor is 0.6.
				float progressionRange = Mathf.Lerp(startProgressionDistance, endProgressionDistance, Mathf.InverseLerp(positiveRangeOfProgression, negativeRangeOfProgression, absoluteDistanceFromTarget));

				// Progression vector towards goal back point, which depends in the ball distance to impact point
				Vector3 ballProgressionImpactDelta = ballImpactDelta * (progressionRange);
				Vector3 localWalkVector = (ballProgressionImpactDelta) + (goalBackPointToImpactPoint);

				// Add Movement to current position
				Vector3 progressedInterceptionPoint = Vector3.ClampMagnitude(localWalkVector, halfOfGoalWidth);
				intercept2dPoint = GoalBackPoint.position + progressedInterceptionPoint;

				// Calculate the walk vector and length
				Vector3 walkPoint = intercept2dPoint - _this2dPosition;

				// A gap under 0.1 is ignored so the keeper does not jitter around its target.
				if (walkPoint.magnitude < 0.1f)
				{
					walkPoint = Vector3.zero;
				}

				// Limits each frame's step; FastWalkSpeed 2 at 0.016 s allows 0.032 units.
				walkPoint = Vector3.ClampMagnitude(walkPoint, Model.FastWalkSpeed * Time.deltaTime);
				intercept2dPoint = transform.position + walkPoint;

				NavMeshHit navMeshHit;
				// Move the player to the closes GK point
				if(NavMesh.SamplePosition(intercept2dPoint, out navMeshHit, 2f, NavMesh.AllAreas))
                {
                    Actor.NavMeshAgent.Warp(navMeshHit.position);
				}
			}
			else if (pInterceptionData.Type == InterceptionType.Running)
			{
				Actor.CurrentAction = CharacterAction.RunToPosition;

				// Running moves the transform directly, up to RunSpeed × deltaTime per frame,
				// without the navmesh.
				Vector3 direction = intercept2dPoint - _this2dPosition;
				direction = Vector3.ClampMagnitude(direction, Model.RunSpeed * Time.deltaTime);
				transform.position += direction;
			}
			else if (pInterceptionData.Type == InterceptionType.LerpDefense)
			{
				DebugMessenger.LogError<GoalKeeperAgent>("LERP DEFENSE!", this);

				// Arms the recovery countdown that Update runs down in DefenseRecovery.
				_defenseRecoveryTimer = Model.DefenseRecoveryDuration;

				// If GK couldn't reach target, it's rebounded
				if (pInterceptionData.Reaction != DefenseReactionType.Fail)
				{
					// Only a dive that reaches the ball books the interception with the ball at
					// the predicted time. A Fail plays the animation without touching the ball.
					Ball.Instance.SetInterception(Actor.BallOwner, pInterceptionData.InterceptSample.PositionTime);
				}

				// Pass necessary data to correctly animate the current situation
				Actor.BallOwner.BallPivot = Actor.ModelInfo.GetGoalkeeperBallPivot(pInterceptionData.JumpDirection, pInterceptionData.JumpHeight);

				// Start the Blend Tree Animation
				Actor.PlayerAnimation.StartLerpDefense(pInterceptionData);
			}
			else if (pInterceptionData.Type == InterceptionType.Tackle)
			{
				DebugMessenger.LogError<GoalKeeperAgent>("TACKLE DEFENSE!", this);
				Actor.CurrentAction = CharacterAction.Tackle;

				// Aims ahead of the intercept by TacklePredictionFactor along the ball's direction
				// of travel.
				Vector3 direction = (intercept2dPoint - _this2dPosition) + (Ball.Instance.Velocity.normalized * Model.TacklePredictionFactor);
				Quaternion rot = Quaternion.LookRotation(direction);
				transform.rotation = rot;
			}

			InterceptionPointMark.position = pInterceptionData.InterceptSample.Position;
		}
		#endregion

		/// <summary>
		/// Rebuilds the interception from the current ball state on every call, so nothing from the
		/// previous frame carries over except the action state.
		/// </summary>
		private void DefenseUpdate()
		{
			Update2dPositions();

			PhysXPrediction.TrajectorySample interceptSample = GetInterceptionSample();

			InterceptionData interceptionData = GetInterceptionData(interceptSample);

			// True when the result is neither a dive nor a tackle, that is Walking, Running or
			// None.
			bool lerpDefenseDataCalculatedAndGKIsRecovering = interceptionData.Type != InterceptionType.LerpDefense && interceptionData.Type != InterceptionType.Tackle;
			bool gkIsRecovering = Actor.CurrentAction == CharacterAction.DefenseRecovery;
			bool gkIsRecoveringButCanDefend = gkIsRecovering && interceptionData.Type == InterceptionType.LerpDefense;
			// Fora as condicoes de campo local caso seja defensa e execute comando de defesa
			if (Actor.IsLocalFieldPlayerOrEnemyGK || lerpDefenseDataCalculatedAndGKIsRecovering)
			{
				// Condicao para nao chutar a bola quando estiver tacklando os players
				if (!gkIsRecovering || gkIsRecoveringButCanDefend)
				{
					// While recovering, only a dive result gets through; otherwise the keeper
					// stays in recovery.
					ExecuteInterception(interceptionData);
				}
			}
		}

        #region MonoBehaviour

        protected void Update()
		{
			// Set Disable BallPickedUp when LerpingDefense
			this.Actor.BallPicker.enabled = !(this.Actor.CurrentAction == CharacterAction.DefenseLerp ||
											  this.Actor.CurrentAction == CharacterAction.DefenseRecovery);

			Actor.PlayerAnimation.SetHasBall(Ball.Instance.Owner == Actor.BallOwner);
			if (MatchController.MatchTimerRunning)
			{
				bool tackleState = Actor.CurrentAction == CharacterAction.DefenseStance ||
								   Actor.CurrentAction == CharacterAction.RunToPosition ||
								   Actor.CurrentAction == CharacterAction.Tackle;

				// The stun trigger is live only while positioning, running or tackling, and only
				// on the side that passes IsLocalFieldPlayerOrEnemyGK.
				TackleStunTrigger.SetActive(tackleState && Actor.IsLocalFieldPlayerOrEnemyGK);

				// Set custom root motion factor
				Actor.RootMotionFactor = Actor.CurrentAction == CharacterAction.Tackle ? Model.TackleSpeedMultiplier : 1.0f;

				// Update State
				switch (Actor.CurrentAction)
				{
					// Tackle and DefenseLerp have no case, so Update does no defense work while
					// the actor is in them.
					case CharacterAction.DefenseStance:       // GK has not defended yet
					case CharacterAction.RunToPosition:       // GK has not defended yet
					case CharacterAction.None:
						DefenseUpdate();
						break;
					case CharacterAction.Stun:				// After a Palm
						// With JumpStunDuration 1.5 the keeper stays stunned for 1.5 s, then
						// enters DefenseRecovery.
						if (_stunTimer > 0.0f)
						{
							_stunTimer -= Time.deltaTime;
							if (_stunTimer <= 0.0f)
							{
								Actor.CurrentAction = CharacterAction.DefenseRecovery;
							}
						}
						break;
					case CharacterAction.DefenseRecovery:     // GK is recovering from lerp defense
						// When the timer reaches zero, the keeper leaves recovery and DefenseUpdate
						// runs. Any interception it executes sets the next action.
						_defenseRecoveryTimer -= Time.deltaTime;
						if (_defenseRecoveryTimer <= 0.0f)
						{
							Actor.CurrentAction = CharacterAction.None;
							DefenseUpdate();
						}
						break;
				}
			}
			else
            {
				// While the timer is stopped, this runs every frame: the trigger stays off and the
				// base Stop is called each time.
				TackleStunTrigger.SetActive(false);
                Stop();
            }
		}

		#endregion

		#region Animation

		/// <summary>
		/// Skipped during DefenseLerp, when the dive animation drives the pose. Otherwise it
		/// compares the current transform with the last snapshot from ExecuteInterception.
		/// </summary>
		private void AnimationUpdate()
		{
			if (Actor.CurrentAction != CharacterAction.DefenseLerp)
			{
				float forwardSpeed = 0f;
				float lateralSpeed = 0f;

				Vector3 deltaPosition = (transform.position - _lastPosition);

				if (CurrentInterceptionData.Type == InterceptionType.Walking)
				{
					float deltaRotation = Math3d.SignedVectorAngle(_lastForward, transform.forward, Vector3.up);

					// The turn since the snapshot, in degrees, divided by FastWalkSpeed becomes
					// the lateral blend value.
					lateralSpeed = deltaRotation / Model.FastWalkSpeed;

					// Steps shorter than 0.052 count as standing still, so small corrections do
					// not trigger walk cycles.
					if (deltaPosition.magnitude < 0.052f)
					{
						deltaPosition = Vector3.zero;
					}

					// The step is scaled by 200 / FastWalkSpeed; 0.06 at speed 6 gives 2, which is
					// clamped to 1. The sign turns negative when the step points more than 90°
					// away from the old forward, which plays a backward walk.
					float deltaPositionMagnitude = deltaPosition.magnitude * 200f / Model.FastWalkSpeed;
					float deltaRotationAngleFromPosition = Math3d.SignedVectorAngle(_lastForward, deltaPosition, Vector3.up);
					forwardSpeed = ((Mathf.Abs(deltaRotationAngleFromPosition) > 90f) ? -1 : 1) * deltaPositionMagnitude;
					forwardSpeed = Mathf.Clamp(forwardSpeed, -1f, 1f);
				}
				else if (CurrentInterceptionData.Type == InterceptionType.Running)
				{
					float maximumModelRunSpeed = Actor.ModelInfo.GetModelRunningSpeed(1f);

					lateralSpeed = 0f;
					// The speed is measured against the model's full running speed; unlike
					// walking, this value is not clamped.
					forwardSpeed = 1.0f + (deltaPosition.magnitude - 1f) / ( (maximumModelRunSpeed - 1f) * Time.deltaTime );
				}

				SetAnimationMoveSpeeds(forwardSpeed, lateralSpeed);
			}
		}

		/// <summary>
		/// The blend values ease toward their targets. At 0.02 s the lateral value covers 20% of
		/// the gap per frame and the forward value 10%.
		/// </summary>
		private void SetAnimationMoveSpeeds(float p_forwardSpeed, float p_lateralSpeed = 0)
		{
			float animationInterpolationSpeed = 10.0f;

			_lateralAnimationMoveSpeed = Mathf.Lerp(_lateralAnimationMoveSpeed, p_lateralSpeed, Time.deltaTime * animationInterpolationSpeed);
			_forwardAnimationMoveSpeed = Mathf.Lerp(_forwardAnimationMoveSpeed, p_forwardSpeed, Time.deltaTime * animationInterpolationSpeed * 0.5f);

			Actor.PlayerAnimation.SetLateralSpeed(_lateralAnimationMoveSpeed);
			Actor.PlayerAnimation.SetForwardSpeed(_forwardAnimationMoveSpeed);
		}

		/// <summary>
		/// Runs after Update, so the snapshot comparison includes this frame's walk, run or warp.
		/// </summary>
		private void LateUpdate()
		{
			AnimationUpdate();
		}
		#endregion
	}
}
