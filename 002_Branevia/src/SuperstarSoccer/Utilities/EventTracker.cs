/*
 * Counts gameplay events per team and prints the totals when the match ends. While the component
 * is enabled, each handler increments a counter keyed by event name and side. HandleMatchEnded
 * logs every counter and then clears them, so the next match starts from zero. OnEnable and
 * OnDisable add and remove the same listeners, so a disabled tracker counts nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using static Branevia.SuperstarSoccer.Signals.Match;

namespace Branevia.SuperstarSoccer.Utilities
{
	/// <summary>
	/// Added to the MatchController object for the length of a match: counts the gameplay events
	/// flagged for analytics, per team, and logs the tally when the match ends.
	/// </summary>
	public class EventTracker : MonoBehaviour
	{
		/// <summary>
		/// The key is the event name, a space and the side, for example "TackleSuccess " followed
		/// by the side's name; the value is how many times it occurred.
		/// </summary>
		private Dictionary<string, int> m_counts = new Dictionary<string, int>();

		private void OnEnable()
		{
			OnLerpShotBegin.AddListener(HandleLerpShotBegin);
			OnPerfectReceive.AddListener(HandlePerfectReceive);
			OnDefenseSuccess.AddListener(HandleDefenseSuccess);
			OnTackleSuccess.AddListener(HandleTackleSuccess);
			OnDribbleSuccess.AddListener(HandleDribbleSuccess);
			OnTackleKnockdown.AddListener(HandleTackleKnockdown);
			OnDribbleKnockdown.AddListener(HandleDribbleKnockdown);
			// Every listener added here must also be removed in OnDisable, or a disabled tracker
			// would keep counting.
			OnMatchEnded.AddListener(HandleMatchEnded);
		}

		private void OnDisable()
		{
			OnLerpShotBegin.RemoveListener(HandleLerpShotBegin);
			OnPerfectReceive.RemoveListener(HandlePerfectReceive);
			OnDefenseSuccess.RemoveListener(HandleDefenseSuccess);
			OnTackleSuccess.RemoveListener(HandleTackleSuccess);
			OnDribbleSuccess.RemoveListener(HandleDribbleSuccess);
			OnTackleKnockdown.RemoveListener(HandleTackleKnockdown);
			OnDribbleKnockdown.RemoveListener(HandleDribbleKnockdown);
			OnMatchEnded.RemoveListener(HandleMatchEnded);
		}

		private void Count(string p_event, FieldSide p_side)
		{
			string key = p_event + " " + p_side;
			int count;
			// For a new key, TryGetValue leaves count at 0, so the first occurrence stores 1.
			m_counts.TryGetValue(key, out count);
			m_counts[key] = count + 1;
		}

		private static FieldSide SideOf(CharacterActor p_actor)
		{
			// An event with no actor is counted under Undefined instead of throwing.
			return p_actor != null ? p_actor.Team : FieldSide.Undefined;
		}

		private void HandleLerpShotBegin(CharacterActor p_shooter, bool p_flag, float p_value)
		{
			Count("LerpShot", SideOf(p_shooter));
		}

		private void HandlePerfectReceive(FieldSide p_side, int p_streak)
		{
			Count("PerfectReceive", p_side);
		}

		private void HandleDefenseSuccess(FieldSide p_side, GoalKeeperAgent.DefenseReactionType p_reaction)
		{
			// The reaction's name is appended, so each goalkeeper reaction type gets its own
			// counter.
			Count("Defense" + p_reaction, p_side);
		}

		private void HandleTackleSuccess(CharacterActor p_tackler, CharacterActor p_target)
		{
			Count("TackleSuccess", SideOf(p_tackler));
		}

		private void HandleDribbleSuccess(CharacterActor p_dribbler)
		{
			Count("DribbleSuccess", SideOf(p_dribbler));
		}

		private void HandleTackleKnockdown(CharacterActor p_tackler, CharacterActor p_target)
		{
			Count("TackleKnockdown", SideOf(p_tackler));
		}

		private void HandleDribbleKnockdown(CharacterActor p_dribbler, CharacterActor p_target)
		{
			Count("DribbleKnockdown", SideOf(p_dribbler));
		}

		private void HandleMatchEnded()
		{
			// Lines come out in dictionary enumeration order, not grouped by team.
			foreach (KeyValuePair<string, int> count in m_counts)
				Debug.Log("[EventTracker] " + count.Key + ": " + count.Value);
			// Clearing resets the tally, so each match logs only its own events.
			m_counts.Clear();
		}
	}
}
