/*
 * Moves this object each frame toward a point near the ball, in two damped stages. Update picks
 * one of three parameter sets, then, unless the match is paused with no position reset pending,
 * eases m_advancePosition toward the follow target, shifted along x by the team holding the ball
 * and clamped to a box. It then eases the transform toward m_advancePosition. Match signals only
 * toggle the pause and reset flags, and resuming clears both.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Allows the gameplay camera to follow the ball or the ball owner
	/// </summary>
	public class CameraMovement : MonoBehaviour 
	{
		/// <summary>
		/// Damping values are multiplied by Time.deltaTime and used as Lerp factors, so 4 at 60 fps
		/// closes about 6.7% of the remaining gap each frame.
		/// </summary>
		[System.Serializable]
		public class Parameters
		{
			public float FollowDamping = 4.0f;
			public float AdvanceDistance = 8.0f;
			public float AdvanceDamping = 2.0f;
			public float AdvanceBackDamping = 1.5f;
		}

		public Parameters ParametersWhenBallIsLoose = new Parameters();
		public Parameters ParametersWhenBallIsHeld = new Parameters();
		public Parameters ParametersWhenBallIsReset = new Parameters();
		
		public Transform ClampAreaBottomLeft;
		public Transform ClampAreaTopRight;
		
		private Vector3 m_advancePosition;

		private bool m_matchPaused = false;
		private bool m_ballWasReset = false;

		#region logic

		/// <summary>
		/// The holder's transform when the ball is owned, otherwise the ball's own. Ball.Instance
		/// must exist whenever Update runs.
		/// </summary>
		private Transform m_followTarget
		{
			get
			{	
				if (Ball.Instance.Owner == null)
				{
					return Ball.Instance.transform;
				}
				else
				{
					return Ball.Instance.Owner.transform;
				}
			}
		}
		#endregion

		#region unity methods
		private void OnEnable()
		{
			Branevia.SuperstarSoccer.Signals.Match.OnMatchPaused.AddListener(HandleMatchPaused);
			Branevia.SuperstarSoccer.Signals.Match.OnMatchResumed.AddListener(HandleMatchResumed);
			Branevia.SuperstarSoccer.Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
		}
		
		private void OnDisable()
		{
			Branevia.SuperstarSoccer.Signals.Match.OnMatchPaused.RemoveListener(HandleMatchPaused);
			Branevia.SuperstarSoccer.Signals.Match.OnMatchResumed.RemoveListener(HandleMatchResumed);
			Branevia.SuperstarSoccer.Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
		}

		#endregion

		#region event management
		private void HandleMatchPaused()
		{
			m_matchPaused = true;
		}

		private void HandleMatchResumed()
		{
			m_matchPaused = false;
			m_ballWasReset = false;
		}

		private void HandlePositionsReset()
		{
			m_ballWasReset = true;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Clamps each axis, y and z included, between the two corners: x = 30 with corners at -20
		/// and 25 gives 25. If a corner pair is inverted on an axis, the result always equals
		/// ClampAreaTopRight there.
		/// </summary>
		private Vector3 ClampPosition(Vector3 p_position)
		{
			Vector3 result = p_position;
			result = Vector3.Max(result, ClampAreaBottomLeft.position);
			result = Vector3.Min(result, ClampAreaTopRight.position);
			return result;
		}
		#endregion
		
		/// <summary>
		/// Update is called every frame, if the Behaviour is enabled.
		/// </summary>
		void Update()
		{
			Parameters _param;
			if (m_ballWasReset)
			{
				_param = ParametersWhenBallIsReset;
			}
			else if (Ball.Instance.Owner == null)
			{
				_param = ParametersWhenBallIsLoose;
			}
			else
			{
				_param = ParametersWhenBallIsHeld;
			}
			
			// While paused without a reset, m_advancePosition freezes, but the follow step below
			// still runs, so the camera keeps settling on the frozen point.
			if (!m_matchPaused || m_ballWasReset)
			{
				float advanceDirection = 0.0f;
				switch (Branevia.SuperstarSoccer.Match.MatchController.CurrentBallOwnerTeam)
				{
				case FieldSide.Left:
					advanceDirection = 1.0f;
					break;
				case FieldSide.Right:
					advanceDirection = -1.0f;
					break;
				default:
					break;
				}
				
				// With no owning side, the offset is dropped and the point eases back at
				// AdvanceBackDamping instead.
				if (advanceDirection != 0.0f)
				{
					// Example: target x = 10, AdvanceDistance 8, Left side gives a desired x of 18
					// before clamping.
					Vector3 desiredPosition = ClampPosition(m_followTarget.transform.position + _param.AdvanceDistance * advanceDirection * Vector3.right);
					m_advancePosition = Vector3.Lerp(m_advancePosition, desiredPosition, _param.AdvanceDamping * Time.deltaTime);
				}
				else
				{
					Vector3 desiredPosition = ClampPosition(m_followTarget.transform.position);
					m_advancePosition = Vector3.Lerp(m_advancePosition, desiredPosition, _param.AdvanceBackDamping * Time.deltaTime);
				}
			}
			
			// m_advancePosition starts at Vector3.zero, so the first frames pull toward the origin
			// until it catches up.
			Vector3 position = Vector3.Lerp(this.transform.position, m_advancePosition, _param.FollowDamping * Time.deltaTime);
			
			this.transform.position = position;
		}
	}
}
