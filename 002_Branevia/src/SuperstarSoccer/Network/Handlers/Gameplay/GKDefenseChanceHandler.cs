/*
 * Shares goalkeeper chance rolls between clients. Whenever a roll signal fires during a game, the
 * team and the rolled value are sent. Other clients pass the received value to that team's
 * goalkeeper agent as its next roll, so both sides use the same number. Received rolls are applied
 * only while the match timer runs.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Gameplay;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.AI;
    using Branevia.SuperstarSoccer.Actor;
    using Branevia.SuperstarSoccer.Gameplay;
    using Branevia.SuperstarSoccer.Match;
    using Branevia.SuperstarSoccer.Network;
    using Branevia.SuperstarSoccer.Network.Events;
    using Branevia.SuperstarSoccer.Network.Util;
    using Branevia.SuperstarSoccer.Signals;
    using UnityEngine;

    internal class GKDefenseChanceHandler : BaseEventHandler {
        private const byte GK_CHANCE_ROLL_EVENT = EventCodes.GKChanceRoll;

        private void OnEnable() {
            Signals.Gameplay.OnGKChanceRoll.AddListener(HandleGKDefenseChanceRoll);
        }

        private void OnDisable() {
            Signals.Gameplay.OnGKChanceRoll.RemoveListener(HandleGKDefenseChanceRoll);
        }

        private static void Log(string p_format, params object[] p_args) {
        }

        /// <summary>
        /// The roll is sent for either team's keeper whenever this client is in a game; there is no
        /// local-ownership check.
        /// </summary>
        private void HandleGKDefenseChanceRoll(FieldSide pGKTeam, float pChanceRoll) {
            if(NetworkManager.IsInGame) {
                SendGKChanceRollEvent(pGKTeam, pChanceRoll);
            }
        }

        private static void SendGKChanceRollEvent(FieldSide pGKTeam, float pChanceRoll) {
            GKChanceRollEvent lEvent = EventPool<GKChanceRollEvent>.Get();

            // The team is narrowed to sbyte, and the roll is sent as a plain float.
            lEvent.Team = (sbyte) pGKTeam;
            lEvent.ChanceRoll = pChanceRoll;

            NetworkManager.SendEvent(GK_CHANCE_ROLL_EVENT, lEvent, false);
        }

        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if(p_senderID != NetworkManager.LocalClientId) {
                switch(p_eventCode) {
                    case GK_CHANCE_ROLL_EVENT: HandleGKDefenseChanceRollEvent(GetEventData<GKChanceRollEvent>(p_rawData)); break;
                }
            }
        }

        private void HandleGKDefenseChanceRollEvent(GKChanceRollEvent p_data) {
            if(NetworkManager.IsInGame && MatchController.MatchTimerRunning) {
                FieldSide gkTeam = (FieldSide) p_data.Team;
                float chanceRoll = (float) p_data.ChanceRoll;

                // If no goalkeeper exists for the team, the roll is dropped.
                CharacterActor lGoalkeeper = CharacterManager.GetGoalKeeper(gkTeam);

                if(lGoalkeeper != null) {
                    // The keeper's agent is treated as a GoalKeeperAgent, and SetNextRoll gives it
                    // the received value for its next roll.
                    GoalKeeperAgent lAgent = lGoalkeeper.CharacterAgent as GoalKeeperAgent;
                    lAgent.SetNextRoll(chanceRoll);
                }
            }
        }
    }
}
