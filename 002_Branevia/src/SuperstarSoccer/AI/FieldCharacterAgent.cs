/*
 * Drives outfield characters. Each frame it picks a target point (the formation position, a pass
 * to receive, or a marking spot between an opposing attacker and its own goal) and hands it to
 * MoveTowards. Marking assignments live in a dictionary shared by all agents. LateUpdate rebuilds
 * it at most once per frame, and only when a shared cooldown expires or the ball gets a new owner.
 * Update clears the shared once-per-frame flag before any LateUpdate runs, and each agent re-reads
 * its assigned attacker's position every ReactTime seconds.
 */
using System.Collections.Generic;
using System.Linq;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.Field;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI
{
	public class FieldCharacterAgent : CharacterAgent
	{
		[Header("This will be loaded from balance later")]
		public float TargetPositionChangeCooldown			= 1.0f;
		public float ReactTime								= 0.5f;
		
		[Header("Marking")]
		public float WhereTheMarkerWillBeBetweenGoalAndAttacker;
		public float DistanceFromLineCrossingTheFieldHorizontally;
		public bool	CharactersShouldMoveTowardsTheLine;
		
		[Header("Marking Avoidance Configurations")]
		public float MinDistanceFromAdversaryToBeConsideredMarked;
		public float MaxDistanceFromOriginalPositionSetOnScene;
		
		[Header("Formation Role Distance Configuration")]
		public float OffensiveAdvanceAtBackField					= 7.0f;
		public float OffensiveAdvanceAtMidField						= 5.0f;
		public float DefensiveRetreatAtMidField						= -6.0f;
		public float DefensiveRetreatAtFrontField					= -3.0f;

		/// <summary>
		/// Shared by every agent: the minimum seconds between scheduled rebuilds of the marking
		/// table.
		/// </summary>
		public static float MarkingDecisionChangeCooldown = 0.5f;

		public Vector3 FormationPosition
		{
			get
			{
				return m_formationPosition;
			}
			// Writes are ignored until the character has held its current position for
			// TargetPositionChangeCooldown seconds, except while the match timer is stopped. An
			// accepted write restarts that wait.
			set
			{
				if (m_timeInPosition > TargetPositionChangeCooldown || !MatchController.MatchTimerRunning)
				{
					m_formationPosition = value;
					m_timeInPosition = 0f;

					if (MatchController.MatchTimerRunning)
					{
						float maxOffsetBack = 0f, maxOffsetMid = 0f, maxOffsetFront = 0f;

						// Models other than these two get no offset.
						if (Actor.Model == CharacterModel.OffensiveKid)
						{
							maxOffsetBack = OffensiveAdvanceAtBackField;
							maxOffsetMid = OffensiveAdvanceAtMidField;
							maxOffsetFront = 0f;
						}
						else if (Actor.Model == CharacterModel.DefensiveKid)
						{
							maxOffsetBack = 0f;
							maxOffsetMid = DefensiveRetreatAtMidField;
							maxOffsetFront = DefensiveRetreatAtFrontField;
						}

						var fieldRelative = FieldManager.GetFieldRelativePosition(transform.position);
						var xDist = Actor.Team == FieldSide.Left ? fieldRelative.x : 1f - fieldRelative.x;
						xDist = Mathf.Clamp01(xDist);
						var maxOffset = 0f;
						// The offset blends from the back value at xDist 0 to the mid value at
						// 0.5, then to the front value at 1. An offensive kid at xDist 0.25 gets
						// Lerp(7, 5, 0.5) = 6, and a defensive kid at 0.75 gets Lerp(-6, -3, 0.5)
						// = -4.5.
						if (xDist < 0.5f)
						{
							maxOffset = Mathf.Lerp(maxOffsetBack, maxOffsetMid, 2f * xDist);
						}
						else
						{
							maxOffset = Mathf.Lerp(maxOffsetMid, maxOffsetFront, 2f * (xDist - 0.5f));
						}

						// Offset follows the team's side, as xDist does.
						m_formationPosition.x += Actor.Team == FieldSide.Left ? maxOffset : -maxOffset;
					}
				}
			}
		}

		/// <summary>
		/// Starts high so the first write during play is accepted at once.
		/// </summary>
		private float							m_timeInPosition	= 999f;
		private Vector3							m_formationPosition;
		
		/// <summary>
		/// Last sampled position of the assigned attacker. It stays at zero until the first sample,
		/// and MovementUpdate treats zero as having no target.
		/// </summary>
		private Vector3										_markTargetPosition;
		private float										_reactTimer;

		/// <summary>
		/// Keyed by defender, with the attacker it marks as the value. It is static, so every agent
		/// reads and clears the same table.
		/// </summary>
		private static Dictionary<CharacterActor, CharacterActor>	m_markings;
		private static float										_markingDecisionChangeTimer;
		/// <summary>
		/// Reset by every agent's Update and set by the first CheckMarkings of the frame, so later
		/// LateUpdate calls skip the rebuild.
		/// </summary>
		private static bool											m_markingsCheckedThisFrame;

		private void Awake()
		{
			// The table is created once and then shared by all later instances.
			if (m_markings == null)
			{
				m_markings = new Dictionary<CharacterActor, CharacterActor>();
			}
		}

		private void Start()
		{
			OnMatchReset.AddListener(HandleMatchReset);
			OnBallOwnerSet.AddListener(HandleBallOwnerSet);
		}

		private void OnDestroy()
		{
			// Clears the shared table for every agent, not just this one; the next rebuild refills
			// it.
			m_markings.Clear();

			OnMatchReset.RemoveListener(HandleMatchReset);
			OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
		}

		private void HandleMatchReset()
		{
			m_markings.Clear();
		}

		private void HandleBallOwnerSet(BallOwner pNewOwner, bool pSendNetworkEvent)
		{
			if (pNewOwner != null)
			{
				// A new owner changes which team attacks, so the table is rebuilt at once instead
				// of waiting out the cooldown.
				CheckMarkings(pForceCheck: true);
			}
		}

		private void OnDrawGizmos()
		{
			if (Application.isPlaying)
			{
				if (m_markings != null)
				{
					Gizmos.color = Color.cyan;
					foreach (var marking in m_markings)
					{
						// Each pair draws three lines at heights 0.50, 0.51 and 0.52 to thicken
						// the marking line. The counter restarts for each pair.
						var zOffset = 50;
						Gizmos.DrawLine(marking.Key.transform.position + Vector3.up * zOffset * 0.01f, 
							marking.Value.transform.position + Vector3.up * zOffset++ * 0.01f);
						Gizmos.DrawLine(marking.Key.transform.position + Vector3.up * zOffset * 0.01f, 
							marking.Value.transform.position + Vector3.up * zOffset++ * 0.01f);
						Gizmos.DrawLine(marking.Key.transform.position + Vector3.up * zOffset * 0.01f, 
							marking.Value.transform.position + Vector3.up * zOffset++ * 0.01f);
					}
				}
				
				if (Ball.Instance.Owner != null && Ball.Instance.Owner.Team == Actor.Team)
				{
					Gizmos.color = Color.white;
					Gizmos.DrawWireSphere(FormationPosition + Vector3.up, MaxDistanceFromOriginalPositionSetOnScene);

					Gizmos.color = Color.cyan;
					// The sphere is red when the nearest marking opponent is within
					// MinDistanceFromAdversaryToBeConsideredMarked, and yellow otherwise.
					if (Vector3.Distance(GetNearestMarker(Actor).transform.position, transform.position) <= MinDistanceFromAdversaryToBeConsideredMarked)
					{
						Gizmos.color = Color.red;
					}
					else
					{
						Gizmos.color = Color.yellow;
					}

					Gizmos.DrawWireSphere(transform.position + Vector3.up, MinDistanceFromAdversaryToBeConsideredMarked);
				}
			}
			else // Editor
			{
				Gizmos.color = Color.white;
				Gizmos.DrawWireSphere(transform.position + Vector3.up, MaxDistanceFromOriginalPositionSetOnScene);

				Gizmos.color = Color.cyan;
				Gizmos.DrawSphere(transform.position + Vector3.up, 0.1f);

				Gizmos.color = Color.yellow;
				Gizmos.DrawWireSphere(transform.position + Vector3.up, MinDistanceFromAdversaryToBeConsideredMarked);
			}
		}

		private void Update()
		{
			if (MatchController.MatchTimerRunning)
			{
				// Time counts only while the match timer runs. The shared flag is cleared here so
				// this frame's LateUpdate can check markings.
				m_timeInPosition += Time.deltaTime;
				m_markingsCheckedThisFrame = false;
				_reactTimer -= Time.deltaTime;

				// The marked attacker's position is resampled only while the other team owns the
				// ball, and at most once per ReactTime. Between samples the agent aims at the
				// older position, which delays its reaction.
				if (Ball.Instance.Owner != null && Ball.Instance.Owner.Team != Actor.Team && _reactTimer <= 0)
				{
					var target = GetNearestAttacker(Actor);
					if (target != null)
						_markTargetPosition = target.transform.position;

					_reactTimer = ReactTime;
				}

				MovementUpdate();
			}
			else
			{
				m_timeInPosition = 0f;

				// Outside play, characters being moved to a set position keep their input. The
				// rest stand still and face the ball unless they hold it.
				if (!Actor.IsMovingTowardsPosition)
				{
					Stop();

					if (!Actor.HasBall)
					{
						Actor.FaceBall();
					}
				}
			}
		}

		protected void MovementUpdate()
		{
			// The target falls back to the formation position, with MoveTowards' own radius,
			// whenever no case below picks another point. That includes a loose ball not being
			// passed to this character and a ball held by its own team.
			Vector3 target = FormationPosition;
			float moveRadius = -1f;

			if (Ball.Instance.Owner == null)
			{
				if (Actor.IsReceivingPass)
				{
					if (Ball.Instance.IsHighBall)
					{
						// A high ball is met where the predicted trajectory reaches the ground.
						target = PhysXPrediction.GetTrajectorySampleAtGround(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag).Position;
					}
					else if (!Ball.Instance.AnyoneCanGetPass)
					{
						// Otherwise the character runs to the pass interception point, or to where
						// the ball will be one frame ahead, and stops only within 0.1 of it.
						target = Ball.Instance.PassInterceptionPosition;
						moveRadius = 0.1f;
					}
					else
					{
						target = PhysXPrediction.GetTrajectorySampleAtTime(Ball.Instance.Position, Ball.Instance.Velocity, Ball.Instance.RigidBodyDrag, Time.deltaTime).Position;
						moveRadius = 0.1f;
					}
				}
				else
				{
					
				}
			}
			else if (Ball.Instance.Owner.Team != Actor.Team)
			{
				Vector3 attackerPosition = _markTargetPosition;

				if (attackerPosition != Vector3.zero)
				{
					var goalP = MatchController.GetGoalPosition(Actor.Team).position;
					Vector3 player2goal = attackerPosition - goalP;
					// The spot lies on the line from its own goal to the attacker, scaled by
					// WhereTheMarkerWillBeBetweenGoalAndAttacker: 0 is the goal, 1 the attacker,
					// and 0.5 the midpoint.
					target = MatchController.GetGoalPosition(Actor.Team).position + player2goal * WhereTheMarkerWillBeBetweenGoalAndAttacker;

					// The spot then shifts along z by
					// DistanceFromLineCrossingTheFieldHorizontally, toward z = 0 when
					// CharactersShouldMoveTowardsTheLine is set and away from it otherwise. For
					// example, an attacker at z = -3 with the flag set moves the spot in +z.
					if ((attackerPosition.z < 0 && CharactersShouldMoveTowardsTheLine) ||
						(attackerPosition.z > 0 && !CharactersShouldMoveTowardsTheLine))
					{
						target = target + Vector3.forward * DistanceFromLineCrossingTheFieldHorizontally;
					}
					else
					{
						target = target - Vector3.forward * DistanceFromLineCrossingTheFieldHorizontally;
					}
				}
			}
			else if (Ball.Instance.Owner.Team == Actor.Team)
			{
			}

			MoveTowards(target, moveRadius);
		}
		
		private void LateUpdate()
		{
			// Handled only on LateUpdate because it is based on positions that were changed by Update()
			if (MatchController.MatchTimerRunning)
			{
				CheckMarkings();
			}
		}

		private static void CheckMarkings(bool pForceCheck = false)
		{
			// Nothing is reassigned while the ball is loose, so the table keeps its last contents.
			if (Ball.Instance.Owner == null)
				return;

			if (!m_markingsCheckedThisFrame || pForceCheck)
			{
				// The shared timer drops once per frame, not once per agent, because later calls
				// see the flag already set.
				_markingDecisionChangeTimer -= Time.deltaTime;

				if (_markingDecisionChangeTimer <= 0 || pForceCheck)
				{
					UpdateMarkings();
					_markingDecisionChangeTimer = MarkingDecisionChangeCooldown;
				}

				m_markingsCheckedThisFrame = true;
			}
		}

		private static void UpdateMarkings()
		{
			// Assignment is greedy. Attackers are taken in list order and each claims the nearest
			// defender still free, so an early attacker can take a defender that a later one is
			// closer to. If the first attacker has defenders at distances 2 and 3, it takes the
			// one at 2, and the next attacker chooses only among the rest.
			m_markings.Clear();

			var attackers = Ball.Instance.Owner.Team;
			var defenders = attackers.GetOppositeTeam();
			
			var attackerCharacters = new List<CharacterActor>(MatchController.GetTeamFieldCharacters(attackers));
			var defenderCharacters = new List<CharacterActor>(MatchController.GetTeamCharacters(defenders).GetFieldCharacters());
			// The first one will come with the attackers team list 
			while (attackerCharacters.Count > 0)
			{
				var firstAttacker = attackerCharacters[0];

				CharacterActor bestMarker = null;
				float bestDist = Mathf.Infinity;

				// Start with the first deffender
				for (var j = 0; j < defenderCharacters.Count; j++)
				{
					var defender = defenderCharacters[j];
					var dist = Vector3.Distance(defender.transform.position, firstAttacker.transform.position);

					// if it is closer then the last chosen, this is the new best defender for this attacker
					if (dist < bestDist)
					{
						bestDist = dist;
						bestMarker = defender;
					}
				}

				// Now that we found the best deffender, let's make sure they will not be used by anyone else
				m_markings.Add(bestMarker, firstAttacker);
				defenderCharacters.Remove(bestMarker);
				attackerCharacters.Remove(firstAttacker);
			}
		}

		private static CharacterActor GetNearestAttacker(CharacterActor p_marker)
		{
			// A defender without an entry gets null, and the whole table is logged as an error,
			// one defender - attacker pair per line.
			if (m_markings.ContainsKey(p_marker))
			{
				return m_markings[p_marker];
			}
			else
			{
				var line = string.Empty;
				foreach (var marking in m_markings)
				{
					line += marking.Key + " - " + marking.Value + "\n";
				}
				Debug.LogError(line);
			}
			return null;
		}

		private static CharacterActor GetNearestMarker(CharacterActor p_marker)
		{
			// Reverse lookup by linear scan: returns the defender whose entry points at the given
			// attacker, or null when none does.
			foreach (var marking in m_markings)
			{
				if (marking.Value == p_marker)
				{
					return marking.Key;
				}
			}
			return null;
		}
	}
}
