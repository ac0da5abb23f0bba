/*
 * Replicates a goalkeeper's chosen defensive reaction. When a reaction signal fires during a game,
 * the handler packs and sends the interception sample (position and time), the interception type,
 * the reaction type, the palm rebound vector and the match timestamp. Remote clients rebuild an
 * InterceptionData from the event and hand it to that team's goalkeeper agent as a remote
 * interception. The save then plays out with the sender's decision.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Gameplay;
using UnityEngine;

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

    internal class GKDefenseReactionHandler : BaseEventHandler {
        private const byte GK_REACTION_EVENT = EventCodes.GKReaction;

        private void OnEnable() {
            Signals.Gameplay.OnGKDefenseReaction.AddListener(HandleGKDefenseReaction);
        }

        private void OnDisable() {
            Signals.Gameplay.OnGKDefenseReaction.RemoveListener(HandleGKDefenseReaction);
        }

        private static void Log(string p_format, params object[] p_args) {
            Debug.LogWarningFormat(p_format, p_args);
        }

        private void HandleGKDefenseReaction(FieldSide pGKTeam, GoalKeeperAgent.InterceptionData pInterceptionData) {
            if(NetworkManager.IsInGame) {
                SendGKDefenseReactionEvent(pGKTeam, pInterceptionData);
            }
        }

        /// <summary>
        /// Positions and vectors go through PackedVector3 and the time through PackedFixed. Both
        /// enums are cast to sbyte, so their values must fit in -128..127.
        /// </summary>
        private static void SendGKDefenseReactionEvent(FieldSide pGKTeam, GoalKeeperAgent.InterceptionData pInterceptionData) {
            GKReactionEvent lEvent = EventPool<GKReactionEvent>.Get();

            lEvent.Team = (sbyte) pGKTeam;
            lEvent.InterceptPosition = new PackedVector3(pInterceptionData.InterceptSample.Position);
            lEvent.InterceptPositionTime = new PackedFixed(pInterceptionData.InterceptSample.PositionTime);
            lEvent.InterceptionType = (sbyte) pInterceptionData.Type;
            lEvent.Reaction = (sbyte) pInterceptionData.Reaction;
            lEvent.PalmReboundVector = new PackedVector3(pInterceptionData.PalmReboundVector);
            // The timestamp is written into the event, but the receiving path below never reads
            // it.
            lEvent.Timestamp = NetworkManager.MatchTimestamp;

            NetworkManager.SendEvent(GK_REACTION_EVENT, lEvent, false);
        }

        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if(p_senderID != NetworkManager.LocalClientId) {
                switch(p_eventCode) {
                    case GK_REACTION_EVENT: HandleGKDefenseReactionEvent(GetEventData<GKReactionEvent>(p_rawData)); break;
                }
            }
        }

        private void HandleGKDefenseReactionEvent(GKReactionEvent p_data) {
            FieldSide gkTeam = (FieldSide) p_data.Team;
            // Unlike the chance roll, this path does not check the match state before use.
            CharacterActor lGoalkeeper = CharacterManager.GetGoalKeeper(gkTeam);
            // An unknown team or a missing keeper ends handling with nothing applied.
            if(lGoalkeeper == null) {
                return;
            }
            // A new InterceptionData is built for each event, so no values carry over from earlier
            // reactions.
            GoalKeeperAgent.InterceptionData lInterceptionData = new GoalKeeperAgent.InterceptionData();
            lInterceptionData.InterceptSample.Position = p_data.InterceptPosition.AsUnityVector3;
            // The decoded time is scaled by the ball's interception extrapolation factor; a sent
            // time of 0.5 with a factor of 1.2, for example, becomes 0.6.
            lInterceptionData.InterceptSample.PositionTime = p_data.InterceptPositionTime.ToFloat() * NetworkBall.Instance.GKInterceptionExtrapolation;
            lInterceptionData.Type = (GoalKeeperAgent.InterceptionType) p_data.InterceptionType;
            lInterceptionData.Reaction = (GoalKeeperAgent.DefenseReactionType) p_data.Reaction;
            lInterceptionData.PalmReboundVector = p_data.PalmReboundVector.AsUnityVector3;
            GoalKeeperAgent lAgent = lGoalkeeper.CharacterAgent as GoalKeeperAgent;
            lAgent.ExecuteRemoteInterception(lInterceptionData);
        }
    }
}
