/*
 * Relays player state updates and records position resets. When positions are reset locally, a
 * reset event with the local team and the match timestamp is sent. Player state updates from other
 * clients are forwarded as raw bytes through the OnPlayerDataReceived signal. Each one goes out
 * with the sender id and the timestamp of the last remote reset.
 */
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.Network.Events;
    using Branevia.SuperstarSoccer.Network.Util;

    internal class PlayerStateUpdateHandler : BaseEventHandler {
        private const byte RESET_CHARACTER_POSITIONS_EVENT = EventCodes.ResetCharacterPositions;
        private const byte PLAYER_STATE_UPDATE_EVENT = EventCodes.PlayerStateUpdate;

        /// <summary>
        /// Holds -99999 until a reset event from another client arrives; only
        /// HandleResetCharacterPositionsEvent changes it.
        /// </summary>
        private int m_lastPositionResetTimestamp = -99999;

        private void OnEnable() {
            Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
        }

        private void OnDisable() {
            Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
        }

        private static void Log(string p_message, params object[] p_args) {
        }

        /// <summary>
        /// A reset event is sent on every reset signal, with no in-game check.
        /// </summary>
        private void HandlePositionsReset() {
            SendResetCharacterPositionsEvent(NetworkManager.LocalTeam);
        }

        private static void SendResetCharacterPositionsEvent(global::Branevia.SuperstarSoccer.Match.FieldSide p_team) {
            ResetCharacterPositionsEvent lEvent = EventPool<ResetCharacterPositionsEvent>.Get();

            // The team is narrowed to sbyte, but the receiving code here keeps only the timestamp.
            lEvent.TeamId = (sbyte) p_team;
            lEvent.Timestamp = NetworkManager.MatchTimestamp;

            NetworkManager.SendEvent(RESET_CHARACTER_POSITIONS_EVENT, lEvent, false);
        }

        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if (p_senderID != NetworkManager.LocalClientId) {
                switch (p_eventCode) {
                    case PLAYER_STATE_UPDATE_EVENT:
                        HandlePlayerStateUpdateEvent(p_senderID, p_rawData);
                        break;

                    case RESET_CHARACTER_POSITIONS_EVENT:
                        HandleResetCharacterPositionsEvent(GetEventData<ResetCharacterPositionsEvent>(p_rawData));
                        break;
                }
            }
        }

        private void HandlePlayerStateUpdateEvent(int p_senderId, byte[] p_data) {
            // The payload is passed on undecoded, so the signal's listeners do the parsing.
            Signals.Network.OnPlayerDataReceived.Dispatch(p_senderId, p_data, m_lastPositionResetTimestamp);
        }

        private void HandleResetCharacterPositionsEvent(ResetCharacterPositionsEvent p_data) {
            m_lastPositionResetTimestamp = p_data.Timestamp;
        }
    }
}
