/*
 * Mirrors dribble actions between match clients. When a locally controlled character begins or
 * completes a dribble, the gameplay signals call this handler, which puts the character id into a
 * pooled event and sends it. A begin event also carries the direction and the match timestamp.
 * Events from other clients are decoded by their code and replayed on the matching character, so
 * the remote copy dribbles the same way or reports the same defensive success. Listeners exist
 * only between OnEnable and OnDisable, so nothing is sent while the component is disabled.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Network;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.Network;
    using Branevia.SuperstarSoccer.Network.Events;
    using Branevia.SuperstarSoccer.Signals;
    using Branevia.SuperstarSoccer.Actor;
    using Branevia.SuperstarSoccer.Gameplay;

    internal class DribbleHandler : BaseEventHandler {
        private const byte DRIBBLE_EVENT = EventCodes.Dribble;
        private const byte DRIBBLE_SUCCESS_EVENT = EventCodes.DribbleSuccess;

        private static void Log(string p_message, params object[] p_args) {
        }

        private void OnEnable() {
            Gameplay.OnDribbleBegin.AddListener(HandleDribbleBegin);
            Gameplay.OnDribbleSuccess.AddListener(HandleDribbleSuccess);
        }

        private void OnDisable() {
            Gameplay.OnDribbleBegin.RemoveListener(HandleDribbleBegin);
            Gameplay.OnDribbleSuccess.RemoveListener(HandleDribbleSuccess);
        }

        /// <summary>
        /// Only characters controlled by this client are announced, and only during a game, so each
        /// dribble is sent once, by the client that owns the character.
        /// </summary>
        private void HandleDribbleBegin(CharacterActor p_character, Vector3 p_direction) {
            if (NetworkManager.IsInGame && p_character.IsLocal) {
                SendDribbleEvent(p_character.NetworkCharacter, p_direction);
            }
        }

        private void HandleDribbleSuccess(CharacterActor p_character) {
            if (NetworkManager.IsInGame && p_character.IsLocal) {
                SendDribbleSuccessEvent(p_character.NetworkCharacter);
            }
        }

        /// <summary>
        /// The direction is packed into a PackedVector3 and stamped with the current match
        /// timestamp, which the receiver stores on the character as its last mechanic time.
        /// </summary>
        public static void SendDribbleEvent(NetworkCharacter p_character, Vector3 p_direction) {
            DribbleEvent lEvent = EventPool<DribbleEvent>.Get();

            lEvent.CharacterId = p_character.CharacterId.Value;
            lEvent.DribbleDirection = new PackedVector3(p_direction);
            lEvent.Timestamp = NetworkManager.MatchTimestamp;

            NetworkManager.SendEvent(DRIBBLE_EVENT, lEvent, false);
        }

        public static void SendDribbleSuccessEvent(NetworkCharacter p_character) {
            DribbleSuccessEvent lEvent = EventPool<DribbleSuccessEvent>.Get();

            lEvent.CharacterId = p_character.CharacterId.Value;

            NetworkManager.SendEvent(DRIBBLE_SUCCESS_EVENT, lEvent, false);
        }

        /// <summary>
        /// Events this client sent itself are skipped, and any other event code falls through the
        /// switch with no effect.
        /// </summary>
        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if (p_senderID != NetworkManager.LocalClientId) {
                switch (p_eventCode) {
                case DRIBBLE_EVENT:
                    HandleDribbleEvent(GetEventData<DribbleEvent>(p_rawData));
                    break;

                case DRIBBLE_SUCCESS_EVENT:
                    HandleDribbleSuccessEvent(GetEventData<DribbleSuccessEvent>(p_rawData));
                    break;
                }
            }
        }

        private void HandleDribbleEvent(DribbleEvent p_data) {
            NetworkCharacter lCharacter = NetworkCharacterList.GetCharacter(p_data.CharacterId);

            // An id with no registered character is ignored, so nothing is applied.
            if (lCharacter != null) {
                lCharacter.LastMechanicTimestamp = p_data.Timestamp;
                // Any mechanic already running on the remote copy is stopped first, so the dribble
                // does not start on top of another action.
                lCharacter.Actor.Mechanics.InterruptAllMechanics();
                lCharacter.Actor.Mechanics.Dribble(p_data.DribbleDirection.AsUnityVector3, true);
            }
        }

        /// <summary>
        /// A success is applied through the character's defensive role mechanic, not through the
        /// dribble itself.
        /// </summary>
        private void HandleDribbleSuccessEvent(DribbleSuccessEvent p_data) {
            NetworkCharacter lCharacter = NetworkCharacterList.GetCharacter(p_data.CharacterId);

            if (lCharacter != null) {
                lCharacter.Actor.Mechanics.RoleDefensiveMechanic.OnSuccess();
            }
        }
    }
}
