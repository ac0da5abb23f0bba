/*
 * Drives each character's reaction to a goal or to the match result. The side that scored or won
 * celebrates, and the other side can go into a sadness state. After a short delay a celebrating
 * character picks a weighted animation. The scorer then runs toward random or player-steered
 * points on the field, while teammates follow the scorer in Update. A static counter shared by all
 * instances tracks how many characters are celebrating, and the positions-reset signal stops
 * everything and zeroes it.
 */
using System;
using System.Collections;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Signals;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Celebration
{
	public class CharacterCelebration : ActorComponent<CharacterActor>
	{
		/// <summary>
		/// Shared by all instances. It is raised when the delay coroutine starts, not when
		/// m_isCelebrating turns true, so CharacterCelebrationActive already reports true during
		/// DelayBeforeCelebrating.
		/// </summary>
		private static int m_characterCelebrationActiveCount;

		public bool SupportsCelebration;

		public bool SupportsSadness;

		[Header("Test")]
		public bool TestCelebrationSelf;

		public bool TestCelebrationEnabled;

		public bool TestSadnessEnabled;

		public float FollowDistanceToScorer = 2f;

		public float StartupTimeWithoutControl = 0.3f;

		public float IdleTimeToSetRandomTarget = 0.5f;

		public float IdleChangeTargetInterval = 2f;

		public float TurnSpeed = 80f;

		public float AvoidancePredictionDistance = 5f;

		public float AvoidancePredictionDistanceForAI = 5f;

		public float DelayBeforeCelebrating = 0.3f;

		public float CelebrationTurnSpeed = 100f;

		/// <summary>
		/// Weights by animation index, where index 0 means no celebration animation. The scorer's
		/// defaults give index 0 no weight, while the non-scorer's give it 0.55 of a total of 1.0.
		/// </summary>
		public float[] CelebrationChancesForScorer = new float[4] { 0f, 0.4f, 0.3f, 0.3f };

		public float[] CelebrationChancesForNonScorer = new float[4] { 0.55f, 0.15f, 0.15f, 0.15f };

		private bool m_isCelebrating;

		private CharacterActor m_scorerCharacter;

		private float m_timeSinceCelerationStart;

		private float m_timeSinceInput;

		private Vector3 m_currentRunningTarget;

		private float m_timeToChangeTarget;

		public static bool CharacterCelebrationActive => m_characterCelebrationActiveCount > 0;

		public bool IsInSadness { get; private set; }

		private void OnEnable()
		{
			Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
			Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
			Signals.Match.OnMatchSubmitResults.AddListener(HandleMatchSubmitResults);
			// Counts again a character that was disabled mid-celebration, matching the decrement
			// in OnDisable.
			if (m_isCelebrating)
			{
				m_characterCelebrationActiveCount++;
			}
		}

		private void OnDisable()
		{
			Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
			Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
			Signals.Match.OnMatchSubmitResults.RemoveListener(HandleMatchSubmitResults);
			if (m_isCelebrating && m_characterCelebrationActiveCount > 0)
			{
				m_characterCelebrationActiveCount--;
			}
		}

		private void HandleGoalScored(FieldSide p_scorerTeam, CharacterActor p_scorerCharacter)
		{
			// The reaction is happy when the scoring side is this actor's team; the scorer is
			// passed on as the character to follow, or as itself to run around.
			StartCelebration(p_scorerTeam == base.Actor.Team, p_scorerCharacter);
		}

		private void HandleMatchSubmitResults(FieldSide p_winner, int p_leftGoals, int p_rightGoals)
		{
			// The winning side's captain stands in as the scorer, so it runs around and its
			// teammates follow it.
			CharacterActor captain = MatchController.GetTeamCharacters(p_winner).Captain;
			StartCelebration(p_winner == base.Actor.Team, captain);
		}

		private void StartCelebration(bool p_happy, CharacterActor p_scorer)
		{
			if (p_happy)
			{
				if (SupportsCelebration)
				{
					StartCoroutine(StartCelebrationRoutine(p_scorer));
				}
			}
			else if (SupportsSadness)
			{
				// Sadness only sets the flag: Update copies it to the animator each frame, and the
				// agent priority is refreshed after it changes.
				IsInSadness = true;
				base.Actor.UpdateNavMeshAgentPriority();
			}
		}

		private void HandlePositionsReset()
		{
			StopCelebration();
			// The count is forced to zero after stopping, so the shared count starts clean after a
			// reset whatever state other instances were in.
			m_characterCelebrationActiveCount = 0;
		}

		private IEnumerator StartCelebrationRoutine(CharacterActor p_scorerCharacter)
		{
			m_characterCelebrationActiveCount++;
			yield return new WaitForSeconds(DelayBeforeCelebrating);
			m_isCelebrating = true;
			m_scorerCharacter = p_scorerCharacter;
			bool isScorer = p_scorerCharacter == base.Actor;
			m_timeSinceCelerationStart = 0f;
			// For example, the scorer draws from 0, 0.4, 0.3, 0.3, and any other teammate draws
			// from 0.55, 0.15, 0.15, 0.15.
			float[] celebrationChances = ((!isScorer) ? CelebrationChancesForNonScorer : CelebrationChancesForScorer);
			int celebrationToUse = RandomTools.GetRandomIndexFromWeights(celebrationChances);
			// Index 0 turns the animation flag off while m_isCelebrating stays true, so the
			// character still counts as celebrating and still follows the scorer.
			base.Actor.PlayerAnimation.IsCelebrating = celebrationToUse > 0;
			base.Actor.PlayerAnimation.CelebrationIndex = celebrationToUse;
			if (isScorer)
			{
				CelebrateTo(GetRandomRunningTarget());
			}
			base.Actor.Mechanics.InterruptAllMechanics();
		}

		private void CelebrateTo(Vector3 p_targetPosition)
		{
			// Same guard as in Update: steering runs only on the local actor or when not
			// connected.
			if (base.Actor.IsLocal || !NetworkManager.IsConnected)
			{
				m_currentRunningTarget = p_targetPosition;
				base.Actor.NavMeshAgent.angularSpeed = CelebrationTurnSpeed;
				base.Actor.CharacterMovement.MoveTowardsPosition(p_targetPosition, 0f);
			}
		}

		public void StopCelebration()
		{
			if (m_isCelebrating)
			{
				m_isCelebrating = false;
				base.Actor.PlayerAnimation.IsCelebrating = false;
				base.Actor.CharacterMovement.StopMovingTowardsPosition();
				if (m_characterCelebrationActiveCount > 0)
				{
					m_characterCelebrationActiveCount--;
				}
			}
			if (IsInSadness)
			{
				IsInSadness = false;
				base.Actor.UpdateNavMeshAgentPriority();
			}
		}

		private Vector3 GetRandomRunningTarget()
		{
			// Starting at the own position fails the distance test, so at least one sample is
			// always drawn.
			Vector3 target = base.transform.position;
            {
				int attempts = 0;
				// A target is kept once it is at least sqrt(20), about 4.5, units away and no more
				// than 90 degrees off the current facing. After 10 tries the last sample is
				// returned even if it fails.
				while (attempts < 10 && (Vector3.SqrMagnitude(target - base.transform.position) < 20f || Vector3.Angle(base.transform.forward, target - base.transform.position) > 90f))
				{
					// Relative coordinates between 0.2 and 0.8 on both axes keep samples in the
					// middle part of the field movement area.
					Vector2 p_relPosition = new Vector2(UnityEngine.Random.Range(0.2f, 0.8f), UnityEngine.Random.Range(0.2f, 0.8f));
					target = FieldManager.FieldMovementArea.GetAbsolute(p_relPosition);
					attempts++;
				}
            }
			return target;
		}

		private void Update()
		{
			if (TestCelebrationSelf)
			{
				if (TestCelebrationEnabled && !m_isCelebrating)
				{
					StartCoroutine(StartCelebrationRoutine(base.Actor));
				}
				else if (!TestCelebrationEnabled && m_isCelebrating)
				{
					StopCelebration();
				}
                if (TestSadnessEnabled && !IsInSadness)
                {
                    IsInSadness = true;
                }
                else if (!TestSadnessEnabled && IsInSadness)
                {
                    IsInSadness = false;
                }
            }
			// Copied every frame, remote actors included, so both the test toggles and
			// StartCelebration reach the animator.
			base.Actor.PlayerAnimation.IsInSadness = IsInSadness;
			// Remote actors in a connected match return here, and this component does not steer
			// them.
			if (!m_isCelebrating || (!base.Actor.IsLocal && NetworkManager.IsConnected))
			{
				return;
			}
			m_timeSinceCelerationStart += Time.deltaTime;
			if (m_scorerCharacter == base.Actor)
			{
				// Vector3.zero means no new target this frame.
				Vector3 newTarget = Vector3.zero;
				m_timeSinceInput += Time.deltaTime;
				// Stick input counts once its squared length exceeds 0.01 (a length of 0.1), and
				// only after StartupTimeWithoutControl seconds of the celebration.
				if (base.Actor.CharacterMovement.InputDirection.sqrMagnitude > 0.01f && m_timeSinceCelerationStart > StartupTimeWithoutControl)
				{
					m_timeSinceInput = 0f;
					// Input restarts the idle timer; with IdleChangeTargetInterval at 2, the next
					// random change is 1.6 to 2.2 seconds away.
					m_timeToChangeTarget = UnityEngine.Random.Range(0.8f, 1.1f) * IdleChangeTargetInterval;
					// Projects 10 units along the input, then snaps that point to the nearest
					// NavMesh position, searching at any distance and in all areas.
					Vector3 sourcePosition = base.transform.position + 10f * base.Actor.CharacterMovement.InputDirection.normalized;
					if (NavMesh.SamplePosition(sourcePosition, out var p_hit, float.PositiveInfinity, -1))
					{
						newTarget = p_hit.position;
					}
				}
				m_timeToChangeTarget -= Time.deltaTime;
				// Random targets take over only after IdleTimeToSetRandomTarget seconds without
				// input and once the change timer has run out.
				if (m_timeSinceInput > IdleTimeToSetRandomTarget && m_timeToChangeTarget < 0f)
				{
					newTarget = GetRandomRunningTarget();
					m_timeToChangeTarget = UnityEngine.Random.Range(0.8f, 1.1f) * IdleChangeTargetInterval;
				}
				// A new target is also picked when none is set yet, or when the scorer is within
				// sqrt(5), about 2.2, units of the current one.
				if (m_currentRunningTarget == Vector3.zero || Vector3.SqrMagnitude(m_currentRunningTarget - base.transform.position) < 5f)
				{
					newTarget = GetRandomRunningTarget();
				}
				if (newTarget != Vector3.zero)
				{
					CelebrateTo(newTarget);
				}
			}
			else
			{
				// Teammates chase the scorer's current position, passing FollowDistanceToScorer as
				// the distance argument.
				base.Actor.CharacterMovement.MoveTowardsPosition(m_scorerCharacter.transform.position, FollowDistanceToScorer);
			}
		}
	}
}
