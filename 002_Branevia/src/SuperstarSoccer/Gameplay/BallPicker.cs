using UnityEngine;

using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Input;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;


namespace Branevia.SuperstarSoccer.Gameplay
{
	/// <summary>
	/// Trigger volume that picks up the ball. A moving ball is taken only below the rebound speed,
	/// or when it is a pass meant for this character. A tackling character kicks it instead of
	/// keeping it.
	/// </summary>
	public class BallPicker : ActorComponent<CharacterActor>
	{
		private const float DEFAULT_COOLDOWN	= 0.5f;
		private BallOwner m_owner;
		private float m_cooldown;
		private bool m_ballInsideMe;

		public bool IsCooldownActive { get { return m_cooldown > 0; } }

		private void Start()
		{
			m_owner		= GetComponentInParent<BallOwner>();
		}

		private void OnEnable()
		{
			// Goalkeepers pick up at once when re-enabled. Other players wait for the default
			// cooldown.
			if (!Actor.IsGoalKeeper) {
				SetCooldown(DEFAULT_COOLDOWN);
			}
			OnBallOwnerSet.AddListener(HandleBallOwnerSet);
		}

		private void OnDisable()
		{
			OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
		}

		private void HandleBallOwnerSet(BallOwner pNewOwner, bool pNetworkEvent)
		{
			// Any change of owner clears the flag, so a ball that was already inside has to
			// re-enter or be seen again by the stay event.
			m_ballInsideMe	= false;
		}

		private void Update()
		{
			m_cooldown -= Time.deltaTime;
			CheckForBallInsideMe();
		}

		public void SetCooldown(float p_cooldown = DEFAULT_COOLDOWN)
		{
			m_cooldown	= p_cooldown;
		}

		/// Rebounds the ball towards the outside.
		public void Rebound(float p_reboundFactor)
		{
			Vector3 direction	= Ball.Instance.transform.position - transform.position;
			direction.y			= 0f;
			direction.Normalize();

			Ball.Instance.Rebound(direction, p_reboundFactor);

			// Ensure character is not picking up the ball which is moving so fast (eg rebounded)
			SetCooldown();
		}

		/// Rebounds the ball towards a direction.
		public void ReboundTowards(Vector3 p_direction, float pCooldown = DEFAULT_COOLDOWN)
		{
			Ball.Instance.ReboundTowards(p_direction, 1);

			// Ensure character is not picking up the ball which is moving so fast (eg rebounded)
			SetCooldown(pCooldown);
		}

		private void OnTriggerEnter(Collider p_other)
		{
			if (p_other.CompareTag("Ball")) {
				m_ballInsideMe	= true;
				DebugMessenger.LogParams<BallPicker, string, bool>("[{0}] m_ballInsideMe = {1}", this, Actor.name, m_ballInsideMe);

				CheckForBallInsideMe();
			}
		}

		private void OnTriggerStay(Collider p_other)
		{
			if (!m_ballInsideMe) {
				// Re-checks a ball that was already inside the trigger after the flag was cleared,
				// for example after a cooldown or owner change.
				OnTriggerEnter(p_other);
			}
		}

		private void OnTriggerExit(Collider p_other)
		{
			if (p_other.CompareTag("Ball")) {
				m_ballInsideMe	= false;
				DebugMessenger.LogParams<BallPicker, string, bool>("[{0}] m_ballInsideMe = {1}", this, Actor.name, m_ballInsideMe);
			}
		}

		private void TackleKick()
		{
			Vector3 direction	= Ball.Instance.transform.position - Actor.transform.position;
			// The kick goes halfway between the ball's direction and the character's facing.
			Vector3 kickVector	= (direction.normalized + transform.forward.normalized).normalized;
			kickVector			*= Actor.DataProvider.GetStat(CharacterStat.TackleKickStrength);
			if (Ball.Instance.WaitingForKickoff) {
				kickVector		*= 0.8f;
			}

			// Ownership is taken first so that ReleaseBall lets the ball go from this owner.
			Ball.Instance.SetOwner(Actor.BallOwner, true, false);

			float verticalAngle	= Actor.DataProvider.GetStat(CharacterStat.TackleKickAngle);
			// Turning around the horizontal axis at right angles to the kick tilts it by the
			// tackle angle.
			Vector3 kickAxis	= Vector3.Cross(kickVector, Vector3.up);
			kickVector			= Quaternion.AngleAxis(verticalAngle, kickAxis) * kickVector;

			Ball.Instance.ReleaseBall(kickVector);

			OnTackleKick.Dispatch(m_owner, kickVector);
			Actor.BallDetector.ResetCooldown();
		}

		private void CheckForBallInsideMe()
		{
			if (m_ballInsideMe && !IsCooldownActive && Actor.BallOwner.CanPickBall && enabled && !Ball.Instance.IsInCooldown) {
				// Cleared before pickup so that no second attempt happens in the same frame.
				m_ballInsideMe	= false;
				if (Actor.IsGoalKeeper) {
					// Just force the pickup. no chance to steal the ball from the gk
					m_owner.PickupBall();
				}
				else {
					// Only pick up if the ball is not moving too fast,
					// or if we're a target of a pass
					float speedThreshold	= Actor.DataProvider.GetStat(CharacterStat.BallHitSpeedToRebound);

					BallDetector bd			= GetComponent<BallDetector>();

					if (bd != null) {
						speedThreshold		*= bd.ReboundSpeedAdjustmentFactor;
					}

					if (Ball.Instance.HorizontalVelocity.magnitude < speedThreshold || (Ball.Instance.IsPassing && Ball.Instance.PassTarget == Actor.BallOwner)) {
						// Only turn tackles into kicks if the character is trying (or passing) to do so
						if (Actor.CurrentAction == CharacterAction.Tackle && !Actor.IsGoalKeeper) {
							TackleKick();
						}
						else {
							m_owner.PickupBall();
						}
					}
					else {
						DebugMessenger.LogParams<BallPicker, string>("Ball is to fast for {0}", this, Actor.name);
					}
				}
			}
		}
	}
}
