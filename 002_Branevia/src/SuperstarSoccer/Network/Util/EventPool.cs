/*
 * Keeps one shared object per Thrift type T, built once by the static constructor; each Get
 * returns that same object.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Util
{
    public static class EventPool<T>  where T : TBase, new ()
    {
        // for now there is a single instance
        private static T m_instance;
        static EventPool()
        {
            m_instance = default(T) == null ? new T() : default(T);
        }
        public static T Get()
        {
            return m_instance;
        }
    }
}
