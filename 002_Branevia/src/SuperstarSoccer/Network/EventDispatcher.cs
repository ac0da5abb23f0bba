/*
 * Routes incoming network events by their one-byte code to handler components. Awake builds a
 * static table of 256 handler lists, one for each possible code. It creates every handler as a
 * child GameObject, stores it in a static property and adds it under each code it serves. The
 * static DispatchEvent then looks up the list for a received code and passes the raw payload, the
 * sender id and the manager to each handler in it. Because the table and properties are static,
 * Awake must run before any dispatch, and a second dispatcher's Awake would replace both with its
 * own handlers.
 */
using System.Collections.Generic;
using UnityEngine;

using Branevia.SuperstarSoccer.Network.Handlers;
using Branevia.SuperstarSoccer.Network.Handlers.Gameplay;
using Branevia.SuperstarSoccer.Network.Handlers.Match;
using Branevia.SuperstarSoccer.Network.Handlers.CannedChat;

namespace Branevia.SuperstarSoccer.Network
{
    internal class EventDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Indexed by event code; each slot holds the handlers to call for that code, in the order
        /// they were added. It is null until Awake runs.
        /// </summary>
        private static List<BaseEventHandler>[] m_handlers;

        /// <summary>
        /// Set in Awake to the same components that go into the table, so other code can reach a
        /// specific handler directly instead of through a code lookup.
        /// </summary>
        public static PlayerStateUpdateHandler PlayerStateUpdateHandler { get; private set; }
        public static SetBallOwnerHandler SetBallOwnerHandler { get; private set; }
        public static PassBallHandler PassBallHandler { get; private set; }
        public static ShootBallHandler ShootBallHandler { get; private set; }
        public static TackleHandler TackleHandler { get; private set; }
        public static DribbleHandler DribbleHandler { get; private set; }
        public static StunHandler StunHandler { get; private set; }
        public static SpecialMoveHandler SpecialMoveHandler { get; private set; }
        public static HazardHandler HazardHandler { get; private set; }
        public static PowerupHandler PowerupHandler { get; private set; }
        public static FieryBallHandler FieryBallHandler { get; private set; }
        public static GKDefenseChanceHandler GKDefenseChanceHandler { get; private set; }
        public static GKDefenseReactionHandler GKDefenseReactionHandler { get; private set; }

        public static PlayerIsReadyHandler PlayerIsReadyHandler { get; private set; }
        public static SetMatchStartTimeHandler SetMatchStartTimeHandler { get; private set; }
        public static MatchInfoHandler MatchInfoHandler { get; private set; }
        public static GoalHandler GoalHandler { get; private set; }

        public static CannedChatMessageHandler CannedChatHandler { get; private set; }

        /// <summary>
        /// Creates a new GameObject named after T, parents it under this dispatcher and adds a T
        /// component to it. Each handler therefore has its own object and is destroyed along with
        /// the dispatcher.
        /// </summary>
        private T AddHandler<T>() where T : Component
        {
            return new GameObject(typeof (T).Name) {transform = {parent = transform}}.AddComponent<T>();
        }

        // Use this for initialization
        private void Awake()
        {
            //This is what unit is used to lookup handlers when receiving an event: m_handlers[(int)eventID]
            m_handlers = new List<BaseEventHandler>[byte.MaxValue + 1];
            // Every slot gets a list, even for codes no handler uses, so a lookup in DispatchEvent
            // finds an empty list rather than null.
            for (int i = 0; i < m_handlers.Length; i++)
            {
                m_handlers[i] = new List<BaseEventHandler>();
            }

            PlayerStateUpdateHandler = AddHandler<PlayerStateUpdateHandler>();
            // A handler added under several codes receives the actual code in HandleEvent and
            // tells the events apart by it.
            m_handlers[EventCodes.PlayerStateUpdate].Add(PlayerStateUpdateHandler);
            m_handlers[EventCodes.ResetCharacterPositions].Add(PlayerStateUpdateHandler);

            SetBallOwnerHandler = AddHandler<SetBallOwnerHandler>();
            m_handlers[EventCodes.SetBallOwner].Add(SetBallOwnerHandler);

            PassBallHandler = AddHandler<PassBallHandler>();
            m_handlers[EventCodes.PassBall].Add(PassBallHandler);

            ShootBallHandler = AddHandler<ShootBallHandler>();
            m_handlers[EventCodes.ShootBall].Add(ShootBallHandler);
            // Lerp shots and tackle kicks share the shot handler; the code passed to HandleEvent
            // is the only thing that distinguishes them.
            m_handlers[EventCodes.LerpShotPrepare].Add(ShootBallHandler);
            m_handlers[EventCodes.TackleKick].Add(ShootBallHandler);

            TackleHandler = AddHandler<TackleHandler>();
            m_handlers[EventCodes.Tackle].Add(TackleHandler);
            m_handlers[EventCodes.TackleHitCharacter].Add(TackleHandler);
            m_handlers[EventCodes.TackleDidntHitCharacter].Add(TackleHandler);
            m_handlers[EventCodes.TackleFinished].Add(TackleHandler);

            DribbleHandler = AddHandler<DribbleHandler>();
            m_handlers[EventCodes.Dribble].Add(DribbleHandler);
            m_handlers[EventCodes.DribbleSuccess].Add(DribbleHandler);

            StunHandler = AddHandler<StunHandler>();
            m_handlers[EventCodes.Stun].Add(StunHandler);

            SpecialMoveHandler = AddHandler<SpecialMoveHandler>();
            m_handlers[EventCodes.SpecialMoveActivate].Add(SpecialMoveHandler);
            m_handlers[EventCodes.SpecialMoveHit].Add(SpecialMoveHandler);
            m_handlers[EventCodes.SpecialMoveSpawn].Add(SpecialMoveHandler);
            m_handlers[EventCodes.SpecialBarUpdate].Add(SpecialMoveHandler);

            // This one HazardHandler instance serves both the Clarence codes and the AdventureTime
            // penguin codes below.
            HazardHandler = AddHandler<HazardHandler>();
            m_handlers[EventCodes.HazardClarenceStart].Add(HazardHandler);
            m_handlers[EventCodes.HazardClarenceEnd].Add(HazardHandler);

            m_handlers[EventCodes.HazardAdventureTimeSpawnPenguin].Add(HazardHandler);
            m_handlers[EventCodes.HazardAdventureTimeDespawnPenguin].Add(HazardHandler);

            m_handlers[EventCodes.HazardClarenceButtonPressed].Add(HazardHandler);
            m_handlers[EventCodes.HazardClarenceGumHitCharacter].Add(HazardHandler);
            m_handlers[EventCodes.HazardClarenceGumDespawn].Add(HazardHandler);

            PowerupHandler = AddHandler<PowerupHandler>();
            m_handlers[EventCodes.PowerupSpawn].Add(PowerupHandler);
            m_handlers[EventCodes.PowerupDespawn].Add(PowerupHandler);
            m_handlers[EventCodes.PowerupCollected].Add(PowerupHandler);
            m_handlers[EventCodes.PowerupStart].Add(PowerupHandler);
            m_handlers[EventCodes.PowerupEnd].Add(PowerupHandler);

            FieryBallHandler = AddHandler<FieryBallHandler>();
            m_handlers[EventCodes.FieryBallLevelUpdate].Add(FieryBallHandler);

            GKDefenseChanceHandler = AddHandler<GKDefenseChanceHandler>();
            m_handlers[EventCodes.GKChanceRoll].Add(GKDefenseChanceHandler);

            GKDefenseReactionHandler = AddHandler<GKDefenseReactionHandler>();
            m_handlers[EventCodes.GKReaction].Add(GKDefenseReactionHandler);

            PlayerIsReadyHandler = AddHandler<PlayerIsReadyHandler>();
            m_handlers[EventCodes.PlayerIsReady].Add(PlayerIsReadyHandler);
            m_handlers[EventCodes.MatchEnd].Add(PlayerIsReadyHandler);

            SetMatchStartTimeHandler = AddHandler<SetMatchStartTimeHandler>();
            m_handlers[EventCodes.SetMatchStartTime].Add(SetMatchStartTimeHandler);

            MatchInfoHandler = AddHandler<MatchInfoHandler>();
            m_handlers[EventCodes.UpdateMatchInfoTeam].Add(MatchInfoHandler);
            m_handlers[EventCodes.UpdateMatchInfoStadium].Add(MatchInfoHandler);
            m_handlers[EventCodes.UpdateMatchInfoRequest].Add(MatchInfoHandler);
            m_handlers[EventCodes.TeamSelectionFinished].Add(MatchInfoHandler);
            m_handlers[EventCodes.UpdatePlayerInfo].Add(MatchInfoHandler);

            GoalHandler = AddHandler<GoalHandler>();
            m_handlers[EventCodes.GoalScored].Add(GoalHandler);

            CannedChatHandler = AddHandler<CannedChatMessageHandler>();
            m_handlers[EventCodes.CannedChatMessage].Add(CannedChatHandler);
        }

        /// <summary>
        /// Returns true when at least one handler is registered for the code and false otherwise.
        /// Because the code is a byte, it always falls inside the 256-slot table; for example, code
        /// 200 reads m_handlers[200], which is an empty list, and so returns false, unless a
        /// handler was added there. Every handler for the code receives the same data array.
        /// </summary>
        public static bool DispatchEvent(byte p_eventCode, byte[] p_data, int p_senderID,
                                          NetworkManager p_manager)
        {
            List<BaseEventHandler> handlerList = m_handlers[p_eventCode];
            if (handlerList != null && handlerList.Count > 0)
            {
                for (int i = 0; i < handlerList.Count; i++)
                {
                    // Handlers run in the order they were added; an exception from one ends the
                    // loop, so the remaining handlers for this event are not called.
                    handlerList[i].HandleEvent(p_eventCode, p_data, p_senderID, p_manager);
                }
                return true;
            }
            return false;
        }
    }
}
