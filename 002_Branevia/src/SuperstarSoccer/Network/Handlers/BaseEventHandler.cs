/*
 * Base for network event handlers: subclasses implement HandleEvent for their codes, and
 * GetEventData deserializes a payload into Thrift type T.
 */
using Thrift.Protocol;
using Branevia.SuperstarSoccer.Network.Util;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers
{
    internal abstract class BaseEventHandler : MonoBehaviour
    {
        public abstract void HandleEvent(byte p_eventCode, byte[] p_eventData, int p_senderID, NetworkManager p_manager);

        protected T GetEventData<T>(byte[] p_data) where T : TBase, new()
        {
            return EventSerializer.Deserialize<T>(p_data);
        }
    }
}
