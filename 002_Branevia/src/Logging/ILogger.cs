using UnityEngine;

namespace Branevia.Logging
{
    /// <summary>
    /// A Type of object that is capable of logging, to a file, to Unity's console or to anywhere within the app.
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Sets the log level for a specific type.
        /// </summary>
        /// <param name="p_type">The log type for which to set the level.</param>
        /// <param name="p_level">The new value for the log level.</param>
        void SetLogLevel(LogType p_type, int p_level);

        /// <summary>
        /// Sets the log level for ALL log types.
        /// </summary>
        void SetLogLevel(int p_level);

        /// <summary>
        /// Gets the log level for a specific log type.
        /// </summary>
        /// <param name="p_type">The type for which to get the log level.</param>
        /// <returns>The queried value as an integer.</returns>
        int GetLogLevel(LogType p_type);

        /// <summary>
        /// Logs a custom message based on formatting parameters.
        /// </summary>
        /// <param name="p_type">The type of the message.</param>
        /// <param name="p_level">The log level (0 to 3) of the message.</param>
        /// <param name="p_message">The custom string.</param>
        /// <param name="p_params">Parameters to format the log with.</param>
        void Log(LogType p_type, int p_level, string p_message, params object[] p_params);


        /// <summary>
        /// Logs with the default type (INFO) and default log level (0).
        /// </summary>
        void Log(string p_message, params object[] p_params);

        /// <summary>
        /// Logs with the default log level (0).
        /// </summary>
        void Log(int p_level, string p_message, params object[] p_params);


        /// <summary>
        /// Logs with the default type (WARNING) and default log level (0).
        /// </summary>
        void LogWarning(string p_message, params object[] p_params);

        /// <summary>
        /// Logs with the default log level (0).
        /// </summary>
        void LogWarning(int p_level, string p_message, params object[] p_params);


        /// <summary>
        /// Logs with the default type (ERROR) and default log level (0).
        /// </summary>
        void LogError(string p_message, params object[] p_params);

        /// <summary>
        /// Logs with the default log level (0).
        /// </summary>
        void LogError(int p_level, string p_message, params object[] p_params);
    }

    /// <summary>
    /// Logs the different types that can be logged in the game
    /// </summary>
    public enum LogType
    {
        /// <summary>
        /// Own LogType, not UnityEngine.LogType, even though this file imports UnityEngine.
        /// </summary>
        INFO,
        WARNING,
        ERROR
    }
}
