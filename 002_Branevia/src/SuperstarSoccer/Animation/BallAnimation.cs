/*
 * Drives the ball's Animator from match signals, game data updates and per-frame ball state, and
 * applies a speed-based squash and stretch. OnEnable subscribes handlers for countdown start,
 * position reset, charge stop and repository float and int updates, and OnDisable removes the same
 * set. Update mirrors Ball.Instance flags into bool parameters through a change cache. LateUpdate
 * then scales BallStretchTarget and copies the proxy transform's animated position and scale onto
 * the follower. CountdownFinished is public and starts the match on its first call, then resumes
 * it on later calls.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Animation
{
	public class BallAnimation : ActorComponent<CharacterActor>
	{
		#region Inspector
		/// <summary>
		/// Parameter names; the five with hashes are hashed once in Awake, so changing those at
		/// runtime has no effect, while BallLevel, Intro, IntroHidden and Reset are passed by name
		/// on each call.
		/// </summary>
		public string BallLevelParameter = "BallLevel";
		public string IsShootingParameter = "isShooting";
		public string IsPassingParameter = "isPassing";
		public string IsPerfectPassParameter = "isPerfectPass";
		public string ChargeLevelParameter = "chargeLevel";
		public string ChargeIsShootParameter = "ChargeIsShoot";
		public string IntroParameter = "Intro";
		public string IntroHiddenParameter = "IntroHidden";
		public string ResetParameter = "Reset";
		
		public Transform BallStretchTarget;
		public Transform PositionAnimationProxy;
		public Transform PositionAnimationFollower;
		
		/// <summary>
		/// Each curve maps ball speed to a stretch factor; the curve used is chosen by rounding and
		/// clamping StretchCurveToUse.
		/// </summary>
		public List<AnimationCurve> BallStretchCurves = new List<AnimationCurve>();
		/// <summary>
		/// The third, unscaled axis is computed as Vector3.one minus both axes, so these are
		/// expected to be two distinct unit axes.
		/// </summary>
		public Vector3 BallStretchAxis = Vector3.right;
		public Vector3 InverseStretchAxis = Vector3.up;
		/// <summary>
		/// Used as the Lerp factor times Time.deltaTime, so 2 closes about 2 * 0.016 = 3.2% of the
		/// remaining gap per frame at 60 fps.
		/// </summary>
		public float BallStretchDamping = 2.0f;
		
		[Header("Animate this parameter to select stretch curve")]
		public float StretchCurveToUse;
		#endregion
		
		#region Variables
		/// <summary>
		/// Smoothed stretch factor; it starts at 1 (no stretch) and snaps back to 1 whenever a
		/// player owns the ball.
		/// </summary>
		private float m_currentStretchFactor = 1.0f;
		private int m_isShootingHash;
		private int m_isPassingHash;
		private int m_isPerfectPassHash;
		private int m_chargeLevelHash;
		private int m_chargeIsShootHash;
		/// <summary>
		/// Last values sent through UpdateBool; a parameter is written only when the new value
		/// differs from its cache.
		/// </summary>
		private bool m_isShootingCache;
		private bool m_isPassingCache;
		private bool m_isPerfectPassCache;
		private bool m_chargeIsShootCache;
		
		private Animator m_animator;
		/// <summary>
		/// False until the first CountdownFinished call, which sets it and starts the match; later
		/// calls resume the match instead.
		/// </summary>
		private bool m_gameStarted;
		
		/// <summary>
		/// Neither field is read or written.
		/// </summary>
		private Quaternion m_circleStartOrientation;
		private float m_circleStartY;
		#endregion
		
		#region Methods
		private void Awake()
		{
			// The parameter names are hashed once here so the per-frame setters avoid hashing
			// strings.
			m_animator = this.GetComponent<Animator>();
			
			m_isShootingHash = Animator.StringToHash(IsShootingParameter);
			m_isPassingHash = Animator.StringToHash(IsPassingParameter);
			m_isPerfectPassHash = Animator.StringToHash(IsPerfectPassParameter);
			m_chargeLevelHash = Animator.StringToHash(ChargeLevelParameter);
			m_chargeIsShootHash = Animator.StringToHash(ChargeIsShootParameter);
		}
		
		private void OnEnable()
		{
			// Every listener added here is removed in OnDisable, so a disabled ball receives none
			// of these signals.
			Signals.Match.OnMatchCountdownStart.AddListener(HandleMatchCountdownStart);
			Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
			Signals.Gameplay.OnStopCharging.AddListener(HandleStopCharging);
			GameDataRepository.OnFloatUpdated.AddListener(HandleFloatUpdated);
			GameDataRepository.OnIntUpdated.AddListener(HandleIntUpdated);
		}
		
		private void OnDisable()
		{
			Signals.Match.OnMatchCountdownStart.RemoveListener(HandleMatchCountdownStart);
			Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
			Signals.Gameplay.OnStopCharging.RemoveListener(HandleStopCharging);
			GameDataRepository.OnFloatUpdated.RemoveListener(HandleFloatUpdated);
			GameDataRepository.OnIntUpdated.RemoveListener(HandleIntUpdated);
		}
		
		private void HandleMatchCountdownStart()
		{
			m_animator.SetTrigger(IntroParameter);
		}
		
		private void HandlePositionsReset()
		{
			// Clears any rotation the ball has picked up before the hidden intro and reset
			// triggers are set.
			this.transform.rotation = Quaternion.identity;
			m_animator.SetTrigger(IntroHiddenParameter);
			
			// NOTE: We have to force the reset since we need it right now! (otherwise it would enter in a weird loop state)
			m_animator.SetTrigger(ResetParameter);
		}
		
		private void HandleFloatUpdated(GameDataType p_key, float p_value)
		{
			// Only the charge amount of the team that last had the ball drives chargeLevel. For
			// example, with FieldSide.Left, updates to ShootChargeAmountPlayer1 pass and updates
			// to Player2 are ignored.
			GameDataType compareType = (Ball.Instance.LastTeamWithBall == FieldSide.Left) ? GameDataType.ShootChargeAmountPlayer1 : GameDataType.ShootChargeAmountPlayer2;
			
			if (compareType == p_key)
			{
				m_animator.SetFloat(m_chargeLevelHash, p_value);
			}
		}
		
		private void HandleIntUpdated(GameDataType p_type, int p_value)
		{
			if (p_type == GameDataType.FieryBallLevel)
			{
				m_animator.SetInteger(BallLevelParameter, p_value);
			}
		}
		
		private void HandleStopCharging(BallOwner p_owner)
		{
			// Only a stop from the team that last had the ball zeroes chargeLevel, which matches
			// the team filter in HandleFloatUpdated.
			if (p_owner.Team == Ball.Instance.LastTeamWithBall)
			{
				m_animator.SetFloat(m_chargeLevelHash, 0.0f);
			}
		}
		
		/// <summary>
		/// The cache is updated through ref, so unchanged states cost no Animator call.
		/// </summary>
		private void UpdateBool(int m_parameterHash, bool p_value, ref bool m_cachedValue)
		{
			if (m_cachedValue != p_value)
			{
				m_cachedValue = p_value;
				m_animator.SetBool(m_parameterHash, p_value);
			}
		}
		
		private void Update()
		{
			UpdateBool(m_isShootingHash, Ball.Instance.IsShooting, ref m_isShootingCache);
			UpdateBool(m_isPassingHash, Ball.Instance.IsPassing, ref m_isPassingCache);
			UpdateBool(m_isPerfectPassHash, Ball.Instance.IsPerfectPass, ref m_isPerfectPassCache);
			
			bool chargeIsShoot = false;
			// With no owner the flag stays false, so a loose ball clears ChargeIsShoot.
			if (Ball.Instance.Owner != null)
			{
				CharacterAction targetAction = Ball.Instance.Owner.Actor.CurrentAction;
				chargeIsShoot = (targetAction == CharacterAction.ShootCharging || targetAction == CharacterAction.ShootChargingDuringReceivingPass);
			}
			
			UpdateBool(m_chargeIsShootHash, chargeIsShoot, ref m_chargeIsShootCache);
		}
		
		private void LateUpdate()
		{
			UpdateStretching();
			
			// NOTE: The proxy controls the position and it's non-animate-able attributes while the follower applies back the animation.
			this.transform.localScale = Vector3.one;
			
			if (PositionAnimationProxy != null && PositionAnimationFollower != null)
			{
				// A proxy whose squared distance from the origin is at most 0.0001 (about 0.01
				// units) is treated as unanimated and leaves the follower's position unchanged.
				if (PositionAnimationProxy.localPosition.sqrMagnitude > 0.0001f)
				{
					PositionAnimationFollower.localPosition = PositionAnimationProxy.localPosition;
				}
				
				if (Mathf.Abs(1.0f - PositionAnimationProxy.localScale.sqrMagnitude) > 0.0001f)
				{
					PositionAnimationFollower.localScale = PositionAnimationProxy.localScale;
				}
			}
		}
		
		public void CountdownFinished()
		{
			if (!m_gameStarted)
			{
				m_gameStarted = true;
				MatchController.StartMatch();
			}
			else
			{
				MatchController.ResumeMatch();
			}
		}
		
		private void UpdateStretching()
		{
			// Without a target or any curves, no scale is applied at all.
			if (BallStretchTarget == null || BallStretchCurves.Count <= 0)
			{
				return;
			}
			
			if (Ball.Instance.Owner == null)
			{
				// Rounds the animated selector to the nearest index and clamps it to the list. For
				// example, 1.6 with two curves rounds to 2 and clamps to index 1.
				int stretchCurveIndex = Mathf.Clamp(Mathf.RoundToInt(StretchCurveToUse), 0, BallStretchCurves.Count - 1);
				AnimationCurve stretchCurve = BallStretchCurves[stretchCurveIndex];
				
				float targetStretchFactor = 1.0f;
				// A null slot in the list targets 1, meaning no stretch.
				if (stretchCurve != null)
				{
					targetStretchFactor = stretchCurve.Evaluate(Ball.Instance.Velocity.magnitude);
				}
				
				m_currentStretchFactor = Mathf.Lerp(m_currentStretchFactor, targetStretchFactor, BallStretchDamping * Time.deltaTime);
			}
			else
			{
				// An owned ball is shown unstretched immediately, without damping.
				m_currentStretchFactor = 1.0f;
			}
			
			float inverseSquashFactor = 1.0f / m_currentStretchFactor;
			// With the default axes right and up, a factor of 1.25 gives a scale of (1.25, 0.8,
			// 1): the inverse axis gets 1/1.25 and the remaining axis stays at 1.
			BallStretchTarget.localScale = m_currentStretchFactor * BallStretchAxis + inverseSquashFactor * InverseStretchAxis + 1.0f * (Vector3.one - BallStretchAxis - InverseStretchAxis);
		}
		#endregion
	}
}
