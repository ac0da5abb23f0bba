/*
 * Relays canned chat messages between clients in both directions. While the component is enabled,
 * it listens to the local OnCannedChatMessage signal and, during a game, sends a CannedChatMessage
 * event for messages from the local team. Incoming events from other clients are deserialized and
 * re-dispatched through the same signal, so listeners receive remote messages the same way as
 * local ones.
 */
using Branevia.SuperstarSoccer.Log;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using static Branevia.SuperstarSoccer.Signals.Gameplay;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.CannedChat
{
    /// <summary>
    ///     Receives data from the EventDispatcher.
    ///     Handles canned chat messages, sends events when needed.
    /// </summary>
    internal class CannedChatMessageHandler : BaseEventHandler
    {
        /// <summary>
        /// Listening is tied to the component's enabled state; while disabled, local messages are
        /// not sent out.
        /// </summary>
        private void OnEnable()
        {
            OnCannedChatMessage.AddListener(HandleCannedChatMessage);
        }

        private void OnDisable()
        {
            OnCannedChatMessage.RemoveListener(HandleCannedChatMessage);
        }

        private static void Log(string p_format, params object[] p_args)
        {
            DevLogger.Log( p_format, p_args);
        }

        private void HandleCannedChatMessage(FieldSide pTeam, int pMessageId, int pPlayerClubId, bool pIsChampionMessage)
        {
            if (NetworkManager.IsInGame)
            {
                // Received messages are re-dispatched through this same signal and reach this
                // method too; this check means one is sent out again only if it carries the local
                // team.
                if (pTeam == NetworkManager.LocalTeam)
                {
                    SendCannedChatMessageEvent(pTeam, pMessageId, pPlayerClubId, pIsChampionMessage);
                }
            }
        }

        private static void SendCannedChatMessageEvent(FieldSide pTeam, int pMessageId, int pPlayerClubId, bool pIsChampionMessage)
        {
            var cannedChatMessageEvent = EventPool<CannedChatMessageEvent>.Get();
            // The sbyte casts wrap values outside -128..127 without an error; for example, a
            // message id of 200 goes out as -56.
            cannedChatMessageEvent.Team = (sbyte)pTeam;
            cannedChatMessageEvent.MessageId = (sbyte)pMessageId;
            cannedChatMessageEvent.PlayerClubId = (sbyte)pPlayerClubId;
            cannedChatMessageEvent.IsChampionMessage = pIsChampionMessage;
            NetworkManager.SendEvent(EventCodes.CannedChatMessage, cannedChatMessageEvent, false);
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
        {
            // Skips events this client sent itself, since the local signal had already fired
            // before the event was sent.
            if (p_senderID == NetworkManager.LocalClientId)
            {
                return;
            }

            switch (p_eventCode)
            {
                case EventCodes.CannedChatMessage:
                    HandleCannedChatMessageEvent(GetEventData<CannedChatMessageEvent>(p_rawData));
                    break;
            }
        }

        private void HandleCannedChatMessageEvent(CannedChatMessageEvent p_data)
        {
            var team = (FieldSide)p_data.Team;
            var messageId = p_data.MessageId;
            var playerClubId = p_data.PlayerClubId;
            var isChampionMessage = p_data.IsChampionMessage;
            OnCannedChatMessage.Dispatch(team, messageId, playerClubId, isChampionMessage);
        }
    }
}
