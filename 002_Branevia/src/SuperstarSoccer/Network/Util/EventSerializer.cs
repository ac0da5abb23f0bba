/*
 * Writes and reads Thrift objects with the compact protocol, keeping one protocol over a shared
 * memory buffer for each type T in a static dictionary. Each call resets that type's buffer first,
 * so calls for the same T take turns on the same buffer.
 */
using System;
using System.Collections.Generic;

using Thrift.Protocol;
using Branevia.ThriftExtensions;

namespace Branevia.SuperstarSoccer.Network.Util
{
    public static class EventSerializer
    {
        private static Dictionary<Type, TProtocol> m_protocols = new Dictionary<Type, TProtocol>();

        private static TProtocol GetProtocol<T>()
        {
            TProtocol protocol;

            // The first request for a type creates its protocol and buffer; later requests reuse
            // them.
            if (!m_protocols.TryGetValue(typeof(T), out protocol))
            {
                protocol = new TCompactProtocol(new SharedMemoryBuffer());
                m_protocols.Add(typeof(T), protocol);
            }

            return protocol;
        }

        public static byte[] Serialize<T>(T p_event) where T : TBase
        {
            var protocol = GetProtocol<T>();
            var transport = protocol.Transport as SharedMemoryBuffer;

            transport.Reset(null);

            p_event.Write(protocol);

            return transport.GetBuffer();
        }
        public static T Deserialize<T>(byte[] p_data) where T : TBase, new()
        {
            var protocol = GetProtocol<T>();
            var transport = protocol.Transport as SharedMemoryBuffer;

            transport.Reset(p_data);

            // Reference types get a new object to fill; value types start from their default.
            var data = default(T) == null ? new T() : default(T);
            data.Read(protocol);

            return data;
        }
    }
}
