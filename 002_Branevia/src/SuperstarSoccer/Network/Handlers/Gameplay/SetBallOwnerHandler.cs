/*
 * Sends the ball-owner network event and logs debug output. OnEnable stores the enabled handler in
 * the static m_instance, which Log passes to DebugMessenger to decide whether to log.
 * SendSetBallOwnerEvent encodes the owner as its character id, with the current match timestamp.
 */
using System;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.Gameplay
{
    [Serializable]
    class SetBallOwnerHandler : BaseEventHandler
    {
        const byte SetBallOwnerEventCode = EventCodes.SetBallOwner;

        /// <summary>
        /// Set by OnEnable, so it holds whichever handler was enabled last.
        /// </summary>
        static SetBallOwnerHandler m_instance;

        static void Log(string p_format, params object[] p_args)
        {
            if ( DebugMessenger.CheckDebugActivation<SetBallOwnerHandler>(m_instance) )
            {
                // Each message is prefixed with the frame count and Time.time.
                DebugMessenger.LogFormat<SetBallOwnerHandler>("[SetBallOwnerHandler on frame " + Time.frameCount + ", time: " + Time.time + "] " + p_format, m_instance, p_args);
            }
        }

        void OnEnable()
        {
            m_instance = this;
        }

        void OnDisable()
        {
        }

        private void SendSetBallOwnerEvent(NetworkCharacter p_owner)
        {
            // A null owner is encoded as -1.
            sbyte id = (p_owner != null) ? p_owner.CharacterId.Value : (sbyte)-1;
            SetBallOwnerEvent data = EventPool<SetBallOwnerEvent>.Get();
            data.NewOwnerId = id;
            data.Timestamp = NetworkManager.MatchTimestamp;
            NetworkManager.SendEvent<SetBallOwnerEvent>(SetBallOwnerEventCode, data);
        }

        public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
        {
        }
    }
}
