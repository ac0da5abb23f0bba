/*
 * Hands out one shared UnityLogger. The first call creates it with its prefix, and every later
 * call returns that same instance, which keeps the first prefix.
 */
namespace Branevia.Logging
{
    public class LoggerFactory
    {
        private static ILogger m_unityLogger;

        public static ILogger GetLogger(string p_prefix)
        {
            if (m_unityLogger == null)
            {
                m_unityLogger = new UnityLogger(p_prefix);
            }

            return m_unityLogger;
        }

        public static ILogger GetLogger<T>()
        {
            return GetLogger(typeof(T).Name);
        }
    }
}
