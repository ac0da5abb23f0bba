/*
 * Sends a GoalScored event when a goal is scored for a team that MatchController reports as local,
 * and applies GoalScored events from other clients to MatchController. Each goal is therefore
 * announced only by the client that owns the scoring team.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using static Branevia.SuperstarSoccer.Signals.Match;

namespace Branevia.SuperstarSoccer.Network.Handlers.Match {
	internal class GoalHandler : BaseEventHandler {
		private void OnEnable() {
			OnGoalScored.AddListener(new Action<FieldSide, CharacterActor>(HandleGoalScored));
		}

		private void OnDisable() {
			OnGoalScored.RemoveListener(new Action<FieldSide, CharacterActor>(HandleGoalScored));
		}

		private void HandleGoalScored(FieldSide p_team, CharacterActor p_scorerCharacter) {
			if (MatchController.TeamIsLocal(p_team)) {
				SendGoalEvent(p_team);
			}
		}

		private static void SendGoalEvent(FieldSide p_team) {
			GoalEvent goalEvent = EventPool<GoalEvent>.Get();
			// Only the team travels on the wire, narrowed to sbyte; the scorer is not sent.
			goalEvent.ScorerTeam = (sbyte)p_team;
			NetworkManager.SendEvent<GoalEvent>(EventCodes.GoalScored, goalEvent, false);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
			// Events this client sent are skipped, since it already recorded its own goal.
			if (p_senderID != NetworkManager.LocalClientId) {
				if (p_eventCode == EventCodes.GoalScored) {
					HandleGoalEvent(GetEventData<GoalEvent>(p_rawData));
				}
			}
		}

		private void HandleGoalEvent(GoalEvent p_data) {
			// The scorer is not known on this side, so null is passed in its place.
			MatchController.GoalScored((FieldSide)p_data.ScorerTeam, null);
		}
	}
}
