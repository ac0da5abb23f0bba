using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
    /// <summary>
    /// Use this to send debug messages WITHOUT flooding the console.
    /// Messages are only logged for senders whose type name is flagged as active
    /// in the DebugSettings list on the inspector.
    /// </summary>
    public class DebugMessenger : MonoBehaviour
    {
        /// <summary>
        /// Whichever messenger was enabled last becomes Instance. Disabling any messenger clears
        /// it.
        /// </summary>
        public static DebugMessenger Instance { get; private set; }
        public List<DebugSetting> DebugSettings;

        /// <summary>
        /// This static cache lives for the whole session and is shared by all instances. It is
        /// searched linearly and grows by one entry per distinct type.
        /// </summary>
        private static List<TypeAndName> m_typeNames = new List<TypeAndName>();

        private static string GetTypeName(Type p_type)
        {
            TypeAndName entryToPack = null;

            for (int i = 0; i < m_typeNames.Count; ++i)
            {
                if (m_typeNames[i].Type == p_type)
                {
                    entryToPack = m_typeNames[i];
                    break;
                }
            }

            if (entryToPack == null)
            {
                entryToPack = new TypeAndName()
                {
                    Type = p_type,
                    Name = p_type.Name
                };

                m_typeNames.Add(entryToPack);
            }

            return entryToPack.Name;
        }

        private void OnEnable()
        {
            Instance = this;
        }

        private void OnDisable()
        {
            if (Instance == this)
                Instance = null;
        }

        /// <summary>
        /// called like this: CheckDebugActivation<ObjectCalling>()
        /// check if this process is to be debugged - a variable is set in the inspector
        /// of the Debug object in the game
        /// returns false if no issue is to be debugged
        /// returns true if the process is to be debugged
        /// </summary>
        public static bool CheckDebugActivation<T>(T p_sender)
        {
            // The lookup uses the compile-time type T, not the sender's runtime type. A subclass
            // passed as its base type logs under the base name.
            string displayName = GetTypeName(typeof(T));
            return CheckDebugActivation(displayName);
        }

        /// <summary>
        /// returns true if the setting with this id is active;
        /// an unknown id is added as an inactive setting
        /// </summary>
        public static bool CheckDebugActivation(string p_debugID)
        {
            //if the log console isn't present, the message is never showed
            if (Instance == null)
            {
                // Without an enabled messenger, every check returns false, so nothing is logged.
                return false;
            }

            DebugSetting value = null;
            for (int i = 0; i < Instance.DebugSettings.Count; ++i)
            {
                if (Instance.DebugSettings[i].DebugID == p_debugID)
                {
                    value = Instance.DebugSettings[i];
                    break;
                }
            }

            if (value != null)
            {
                if (value.Active)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            // Debug setting does not exist yet, so let´s add one!
            value = new DebugSetting();
            value.DebugID = p_debugID;
            value.Active = false;
            Instance.DebugSettings.Add(value);

            return false;
        }

        /// <summary>
        /// Each call logs only when the setting named after T is active.
        /// </summary>
        public static void Log<T>(string p_msg, T p_senderObject) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.Log(p_msg, p_senderObject);
        }
        public static void LogFormat<T>(string p_msg, T p_senderObject, params object[] p_params) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogFormat(p_senderObject, p_msg, p_params);
        }

        /// <summary>
        /// Unused slots are padded with 0. Extra format arguments are ignored, so the message only
        /// needs placeholders for the values it uses.
        /// </summary>
        public static void LogParams<T, P1>(string p_msg, T p_senderObject, P1 p_param1) where T : UnityEngine.Object
        { LogParams<T, P1, int, int, int>(p_msg, p_senderObject, p_param1, 0, 0, 0); }
        public static void LogParams<T, P1, P2>(string p_msg, T p_senderObject, P1 p_param1, P2 p_param2) where T : UnityEngine.Object
        { LogParams<T, P1, P2, int, int>(p_msg, p_senderObject, p_param1, p_param2, 0, 0); }
        public static void LogParams<T, P1, P2, P3>(string p_msg, T p_senderObject, P1 p_param1, P2 p_param2, P3 p_param3) where T : UnityEngine.Object
        { LogParams<T, P1, P2, P3, int>(p_msg, p_senderObject, p_param1, p_param2, p_param3, 0); }
        public static void LogParams<T, P1, P2, P3, P4>(string p_msg, T p_senderObject, P1 p_param1, P2 p_param2, P3 p_param3, P4 p_param4) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogFormat(p_senderObject, "[" + displayName + "] " + p_msg, p_param1, p_param2, p_param3, p_param4);
        }

        public static void LogError<T>(string p_msg, T p_senderObject) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogError(p_msg, p_senderObject);
        }
        public static void LogErrorFormat<T>(string p_msg, T p_senderObject, params object[] p_params) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogErrorFormat(p_senderObject, p_msg, p_params);
        }

        public static void LogWarning<T>(string p_msg, T p_senderObject) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogWarning(p_msg, p_senderObject);
        }
        public static void LogWarningFormat<T>(string p_msg, T p_senderObject, params object[] p_params) where T : UnityEngine.Object
        {
            string displayName = GetTypeName(typeof(T));

            if (CheckDebugActivation(displayName))
                Debug.LogWarningFormat(p_senderObject, p_msg, p_params);
        }

        [Serializable]
        public class DebugSetting
        {
            public string DebugID;
            public bool Active;
            public bool ActiveInDevBuild;
        }

        private class TypeAndName
        {
            public Type Type;
            public string Name;
        }
    }
}
