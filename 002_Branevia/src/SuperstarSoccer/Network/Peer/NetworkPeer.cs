/*
 * Abstract base for the transport-specific peers that NetworkManager picks by connection mode.
 * NetworkManager calls Initialize once, polls CheckReconnect and NetworkService from its Update,
 * and sends every outgoing event through SendEventRaw.
 */
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Utilities;

using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Peer
{
    /// <summary>
    /// Base class for network peers.
    /// </summary>
    public abstract class NetworkPeer : MonoBehaviour
    {
        public abstract int LocalClientId { get; }
        public abstract bool IsMasterClient { get; }
        public abstract int ServerTime { get; }
        public abstract int ClientsInRoom { get; }

        public void SendPlayerState(byte[] p_data)
        {
            // Player state goes out as event code 1, uncached and unreliable, unlike the reliable
            // default that other events get.
            SendEventRaw(1, p_data, false, false);
        }

        /// <summary>
        /// This has a shitty API but avoids a ton of cast operations...
        /// </summary>
        public virtual Coroutine CreateOrJoinRoomBasedOnRating(double p_rating)
        {
            // Subclasses that do not override this get a logged error, and callers receive null
            // instead of a coroutine.
            Debug.LogError("[NetworkPeer] CreateOrJoinRoomBasedOnRating not implemented!");
            return null;
        }

        public abstract void Initialize(string p_region);
        /// <summary>
        /// NetworkManager calls this overload only for a nonzero region offset; otherwise it calls
        /// the string overload.
        /// </summary>
        public abstract void Initialize(int p_regionIndex);
        public abstract void Disconnect();

        public abstract void CheckReconnect();
        public abstract void NetworkService();

        public abstract void SendEventRaw(byte p_eventType, byte[] p_data = null, bool p_cache = false, bool p_reliable = true);

        public abstract bool GetOpenRooms(List<RoomInfo> p_result);

        public abstract void CreateRoom(string p_name, byte p_maxPlayers);
        
        public abstract void JoinRoom(string p_name);

        protected void Log(string p_format)
        {
            DebugMessenger.Log<NetworkPeer>(p_format, this);
        }

        protected void Log(string p_format, object p_param1)
        {
            DebugMessenger.LogParams<NetworkPeer, object>(p_format, this, p_param1);
        }
    }
}
