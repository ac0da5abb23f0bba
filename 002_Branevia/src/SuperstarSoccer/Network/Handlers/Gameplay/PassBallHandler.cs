/*
 * Replicates passes between characters. The sender packs both character ids, the high-pass flag
 * and the passer's facing into a pass event. Receivers look up both characters and replay the pass
 * through the passer's BallOwner.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.AI;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay {
    using Branevia.SuperstarSoccer.Network;
    using Branevia.SuperstarSoccer.Network.Events;

    internal class PassBallHandler : BaseEventHandler {
        private const byte PASS_BALL_EVENT = EventCodes.PassBall;

        public static void SendPassBallEvent(NetworkCharacter p_sender, NetworkCharacter p_receiver, bool p_highPass) {
            PassBallEvent lEvent = EventPool<PassBallEvent>.Get();

            lEvent.SenderCharacterId = p_sender.CharacterId.Value;
            lEvent.ReceiverCharacterId = p_receiver.CharacterId.Value;
            lEvent.HighPass = p_highPass;
            lEvent.SenderForward = new PackedVector3(p_sender.Actor.transform.forward);

            NetworkManager.SendEvent(PASS_BALL_EVENT, lEvent, false);
        }

        /// <summary>
        /// Every event from another client that reaches this handler is read as a PassBallEvent,
        /// because the event code is not checked.
        /// </summary>
        override public void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager) {
            if (p_senderID != NetworkManager.LocalClientId) {
                PassBallEvent lEvent = GetEventData<PassBallEvent>(p_rawData);
                NetworkCharacter lSender = NetworkCharacterList.GetCharacter(lEvent.SenderCharacterId);
                NetworkCharacter lReceiver = NetworkCharacterList.GetCharacter(lEvent.ReceiverCharacterId);
                Vector3 lSenderForward = lEvent.SenderForward.AsUnityVector3;

                // If either id has no registered character, the pass is dropped.
                if (lSender != null && lReceiver != null) {
                    BallOwner lSenderBallOwner = lSender.GetComponent<BallOwner>();
                    BallOwner lReceiverBallOwner = lReceiver.GetComponent<BallOwner>();
                    lSenderBallOwner.SetOrFindPassTarget(lReceiverBallOwner, true);
                    // The sender's facing is copied onto the passer before the pass runs, so the
                    // pass action uses the sender's direction rather than the local one.
                    lSender.Actor.transform.forward = lSenderForward;
                    lSenderBallOwner.ExecuteBallAction(CharacterAction.Pass, true, lEvent.HighPass);
                }
            }
        }
    }
}
