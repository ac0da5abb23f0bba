using System;
using System.Collections.Generic;

namespace Branevia.Logging
{
    internal abstract class BaseLogger : ILogger
    {
        //Enum cast to int cast to array => storage-efficient Dictionary
        private int[] m_currentLogLevel;
        private string m_prefix;

        protected abstract void LogString(LogType p_type, string p_message);

        protected BaseLogger(string p_prefix = null)
        {
            int maxVal = 0;
            // The array is sized by the largest enum value, so gaps in the values still fit. For
            // example, values 0, 1 and 4 give five slots.
            foreach (LogType type in Enum.GetValues(typeof(LogType)))
            {
                int val = (int)type;
                if (val > maxVal)
                    maxVal = val;
            }

            //Init
            m_currentLogLevel = new int[maxVal + 1];
            for (int i = 0; i <= maxVal; i++)
                m_currentLogLevel[i] = 0;

            m_prefix = p_prefix;
        }

        /// <summary>
        /// Set a specific log level for a specific type.
        /// This sets the level of logs that this type requires in order
        /// to print.
        /// LogLevel is 0 by default!
        /// </summary>
        public void SetLogLevel(LogType p_type, int p_level)
        {
            m_currentLogLevel[(int)p_type] = p_level;
        }

        /// <summary>
        /// Set the log level for all types. 
        /// This sets the level of logs that this type requires in order
        /// to print.
        /// LogLevel is 0 by default!
        /// </summary>
        public void SetLogLevel(int p_level)
        {
            foreach (LogType type in Enum.GetValues(typeof(LogType)))
            {
                SetLogLevel(type, p_level);
            }
        }

        /// <summary>
        /// Get the current required log level for the given log type
        /// </summary>
        public int GetLogLevel(LogType p_type)
        {
            return m_currentLogLevel[(int)p_type];
        }

        public void Log(LogType p_type, int p_level, string p_message, params object[] p_params)
        {
            // A message prints when its level is at least the type's threshold; with the default
            // threshold of 0, any level from 0 up prints.
            if (p_level >= m_currentLogLevel[(int)p_type])
            {
                // The message is always formatted, even with no params, so a literal brace must be
                // doubled or string.Format throws.
                string message = string.Format(p_message, p_params);
                if (m_prefix != null)
                {
                    string prefix = string.Format("[{0}] ", m_prefix);
                    LogString(p_type, prefix + message);
                }
                else
                {
                    LogString(p_type, message);
                }
            }
        }

        //Ignore type, default to info

        public void Log(int p_level, string p_message, params object[] p_params)
        {
            Log(LogType.INFO, p_level, p_message, p_params);
        }

        public void Log(string p_message, params object[] p_params)
        {
            Log(0, p_message, p_params);
        }

        //Default warning output
        public void LogWarning(int p_level, string p_message, params object[] p_params)
        {
            Log(LogType.WARNING, p_level, p_message, p_params);
        }

        public void LogWarning(string p_message, params object[] p_params)
        {
            LogWarning(0, p_message, p_params);
        }

        //Default error output
        public void LogError(int p_level, string p_message, params object[] p_params)
        {
            Log(LogType.ERROR, p_level, p_message, p_params);
        }

        public void LogError(string p_message, params object[] p_params)
        {
            LogError(0, p_message, p_params);
        }
    }
}
