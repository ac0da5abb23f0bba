/*
 * Makes a character react when the ball touches it while the ball is loose and not being passed.
 * If the ball is faster than per-character stat thresholds, it can bounce the ball away, stun the
 * character, or do both, and either response raises OnBallHitCharacter. A half-second cooldown
 * stops repeated hits. The cooldown is refreshed after every qualifying contact and on every frame
 * the character holds the ball.
 */
using UnityEngine;

using Branevia.Common.Utilities;

using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Actor;
using static Branevia.SuperstarSoccer.Signals.Environment;


namespace Branevia.SuperstarSoccer.Gameplay
{
	public class BallDetector : ActorComponent<CharacterActor>
	{
		public float ReboundFactor				= 0.4f;
		public bool EnableRebound				= false;
		public bool EnableStun					= false;
		public float ReboundSpeedAdjustmentFactor = 1.0f;

		/// <summary>
		/// Starts at zero, so the first contact can respond at once.
		/// </summary>
		private float m_cooldownTime = 0.0f;

		private void Update()
		{
			// Not clamped, so it keeps going negative; the trigger check only needs it to be at or
			// below zero.
			m_cooldownTime -= Time.deltaTime;
			if (Actor.HasBall) {
				ResetCooldown();
			}
		}

		public void ResetCooldown()
		{
			m_cooldownTime = 0.5f;
		}

		private void OnTriggerEnter(Collider p_other)
		{
			if (m_cooldownTime <= 0f
				&& Ball.Instance.Owner == null
				&& !Ball.Instance.IsPassing
				&& p_other.CompareTag("Ball")
			) {
				Vector3 ballVelocity	= Ball.Instance.HorizontalVelocity;
				float ballSpeed			= ballVelocity.magnitude;
				CharacterDataProvider dataProvider = Actor.DataProvider;

				bool responded = false;
				// The stat threshold is scaled by ReboundSpeedAdjustmentFactor, for example stat
				// 10 with factor 1.5 rebounds only above 15, which is the same scaled threshold
				// BallPicker uses to refuse a pickup.
				if (EnableRebound && ballSpeed > dataProvider.GetStat(CharacterStat.BallHitSpeedToRebound) * ReboundSpeedAdjustmentFactor) {
					Actor.BallPicker.Rebound(ReboundFactor);
					responded = true;
				}
				// Checked independently of the rebound, so one contact can both rebound the ball
				// and stun; the stun threshold is not scaled.
				if (EnableStun && ballSpeed > dataProvider.GetStat(CharacterStat.BallHitSpeedToStun)
					&& Actor.Mechanics.StunMechanic.IsStunnableBy(null, StunVulnerability.Actions.StrongBallHit)
				) {
					Actor.Mechanics.Stun(dataProvider.GetStat(CharacterStat.BallHitStunDuration), null, StunVulnerability.Actions.None);
					responded = true;
				}

				if (responded) {
					OnBallHitCharacter.Dispatch(ballSpeed, Actor);
				}
				// Runs even when neither response fired, so any loose-ball contact blocks
				// reactions for 0.5 s.
				ResetCooldown();
			}
		}
	}


}
