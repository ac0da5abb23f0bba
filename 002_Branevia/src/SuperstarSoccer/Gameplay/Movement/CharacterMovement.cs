/*
 * Moves a character in one of two modes, chosen by IsMovingTowardsTarget. In path mode the
 * NavMeshAgent drives the character and Update only mirrors its velocity and watches for arrival.
 * In steering mode Update turns and accelerates Velocity toward InputDirection, or slows it by
 * Drag, then warps the agent to the new position. Speed, acceleration, drag and turning all come
 * live from the actor's stat provider. A per-frame speed multiplier can scale steering speed.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Gameplay.Movement
{
	public class CharacterMovement : ActorComponent<CharacterActor>
	{
		private Vector3 m_avoidanceDirection = Vector3.zero;
		private float m_avoidanceTimeLeft = 0;

		public float Acceleration
		{
			get { return Actor.DataProvider.GetStat(CharacterStat.MoveAcceleration); }
		}

		public float Drag
		{
			get { return Actor.DataProvider.GetStat(CharacterStat.MoveDeceleration); }
		}

		public float MaxSpeed
		{
			get { return Actor.DataProvider.GetStat(CharacterStat.MoveSpeed); }
		}

		public float TurningSpeed
		{
			get { return Actor.DataProvider.GetStat(CharacterStat.TurningSpeed); }
		}

		public Vector3 InputDirection { get; set; }
		public Vector3 Velocity { get; private set; }

		public bool IsMovingTowardsTarget { get; private set; }

		public bool IsMoving
		{
			get
			{
				return InputDirection.sqrMagnitude > .001f;
			}
		}

		/// <summary>
		/// Product of every AddSpeedMultiplier call since the last Update; Update resets it to 1,
		/// so a boost must be re-applied each frame.
		/// </summary>
		private float m_maxSpeedMultiplier = 1;

		OnStoppedMovementListener _onStoppedMovement;
		public delegate void OnStoppedMovementListener(bool pSuccess);
		
		/// <summary>
		/// Copies the current stats into the agent so path mode uses the same limits as steering.
		/// It runs again after every stop, picking up any stat changes.
		/// </summary>
		public void Initialize() 
		{
			var agent = Actor.NavMeshAgent;
			
			agent.acceleration = Acceleration;
			agent.speed = MaxSpeed;
			agent.angularSpeed = TurningSpeed;
		}

		/// <summary>
		/// IsMovingTowardsTarget is set even when the agent is inactive, which still hands control
		/// of Update to the path branch. A zero p_distance means the agent must reach the exact
		/// point.
		/// </summary>
		public void MoveTowardsPosition(Vector3 p_position, float p_distance = 0, 
		                                OnStoppedMovementListener pCallback = null)
		{
			if (Actor.NavMeshAgent.isActiveAndEnabled)
			{
				Actor.NavMeshAgent.stoppingDistance = p_distance;
				Actor.NavMeshAgent.SetDestination(p_position);
				Actor.NavMeshAgent.Resume();
			}
			IsMovingTowardsTarget = true;
			_onStoppedMovement = pCallback;
		}
		
		/// <summary>
		/// The callback runs before the field is cleared. A callback the handler registers itself,
		/// through MoveTowardsPosition, is therefore overwritten with null right after.
		/// </summary>
		public void StopMovingTowardsPosition(bool pReachedPosition = false)
		{
			Actor.NavMeshAgent.Stop();
			IsMovingTowardsTarget = false;
			Initialize();
			if (_onStoppedMovement != null)
			{
				_onStoppedMovement(pReachedPosition);
			}
			_onStoppedMovement = null;
		}
		
		/// <summary>
		/// Multipliers compound: calling it with 2 and then 1.5 in one frame gives 3 times MaxSpeed
		/// for that frame's steering.
		/// </summary>
		public void AddSpeedMultiplier(float p_multiplier)
		{
			m_maxSpeedMultiplier *= p_multiplier;
		}

		/// <summary>
		/// Adds the offset to the current position, passes the result through
		/// FieldManager.ConstrainCharacter, and forces the height to 0.
		/// </summary>
		public Vector3 GetFuturePosition(Vector3 p_movement, bool p_forceAvoidance = true)
		{
			var position = transform.position + p_movement;
			var constrainedPosition = FieldManager.ConstrainCharacter(Actor, position, transform.position, false);
			
			constrainedPosition.y = 0;
			
			return constrainedPosition;
		}
		
		public Vector3 GetFuturePosition(float p_deltaTime, bool p_forceAvoidance = true)
		{
			return GetFuturePosition(Velocity * p_deltaTime, p_forceAvoidance);
		}
		
		public void Move(Vector3 p_movement, bool p_forceAvoidance = true)
		{
			MoveTo(GetFuturePosition(p_movement, p_forceAvoidance));
		}
		
		public void Move(float p_deltaTime, bool p_forceAvoidance = true)
		{
			MoveTo(GetFuturePosition(p_deltaTime, p_forceAvoidance));
		}
		
		public void MoveTo(Vector3 p_position)
		{
			Actor.NavMeshAgent.Warp(p_position);
		}

		/// <summary>
		/// Applies a root-motion delta. Zero movement and identity rotation are skipped, so an idle
		/// animation leaves the position and rotation alone.
		/// </summary>
		public void AnimationMove(Vector3 p_movement, Quaternion p_rotation)
		{
			if (p_movement != Vector3.zero)
			{
				Move(p_movement, true);
			}
		
			if (p_rotation != Quaternion.identity)
			{
				transform.localRotation *= p_rotation;
			}
		}
		
		private void Update()
		{
			// Returning here leaves Velocity unchanged and also skips the multiplier reset at the
			// end.
			if (!Actor.CanMove) return;

			var previousSpeed = Velocity.magnitude;

			var direction = InputDirection;
			
			// While a path is pending or held, Velocity mirrors the agent. This keeps speed
			// continuous when the character switches back to steering.
			if (IsMovingTowardsTarget)
			{
				bool pathIsValid = Actor.NavMeshAgent.pathPending || Actor.NavMeshAgent.hasPath;
				
				if (pathIsValid) 
				{
					Velocity = Actor.NavMeshAgent.velocity;
				} 

				// remainingDistance is not reliable while a path is still being computed, so
				// arrival is only tested once pathPending is false.
				if (!Actor.NavMeshAgent.pathPending && 
				    Actor.NavMeshAgent.remainingDistance <= Actor.NavMeshAgent.stoppingDistance)
				{
					StopMovingTowardsPosition(true);
				}
			}
			else
			{
				var avoidancePosition = transform.position;
				
				if (avoidancePosition != transform.position)
				{
					m_avoidanceDirection = (avoidancePosition - transform.position).normalized;
					m_avoidanceDirection.y = 0;
					m_avoidanceTimeLeft = .1f;
				}
				
				if (m_avoidanceTimeLeft > 0)
				{
					direction = m_avoidanceDirection;
				}
				
				m_avoidanceTimeLeft -= Time.deltaTime;
				
				// Only input longer than 1 is normalized. Shorter analog input keeps its length
				// and scales the target speed below.
				if (direction.sqrMagnitude > 1f + .00001f)
				{
					direction.Normalize();
				}
				
				if (direction.sqrMagnitude > .01f)
				{
					Vector3 relativeDirection;
					
					if (Velocity.sqrMagnitude > .01f)
					{
						relativeDirection = Velocity.normalized;
					}
					else
					{
						relativeDirection = transform.forward;
					}
					
					// Starts from the current heading, or from the facing when nearly still, and
					// turns at most TurningSpeed degrees per frame. With a max magnitude delta of
					// 0 the result keeps unit length.
					var facingDirection = Vector3.RotateTowards(relativeDirection, direction, TurningSpeed * Mathf.Deg2Rad, 0);
					
					// Example: MaxSpeed 6 and input length 0.5 give a target of 3. With
					// Acceleration 10, a previous speed of 2 and dt 0.02, the new speed is
					// min(2.2, 3) = 2.2. A previous speed above the target drops straight to the
					// target.
					var futureSpeed = MaxSpeed * m_maxSpeedMultiplier * direction.magnitude;
					var acceleratedSpeed = Mathf.Min(previousSpeed + Acceleration * Time.deltaTime, futureSpeed);
					
					Velocity = facingDirection * acceleratedSpeed;
				}
				else
				{
					var drag = Drag;

					if (!Actor.CanMove)
					{
						drag *= 5f;
					}

					// Example: a previous speed of 1, Drag 20 and dt 0.02 give 0.6. Anything at or
					// below 0.01 snaps to zero, so the character fully stops.
					var restrictedSpeed = Mathf.Max(0, previousSpeed - Drag * Time.deltaTime);
					
					if (restrictedSpeed > .01f)
					{
						Velocity = restrictedSpeed * Velocity.normalized;
					}
					else
					{
						Velocity = Vector3.zero;
					}
				}
				
				// Integrates the new Velocity over this frame and warps the agent there.
				Move(Time.deltaTime, false);
			}
			
			m_maxSpeedMultiplier = 1;
		}
	}
}
