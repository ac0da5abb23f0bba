/*
 * Loads client_config.json once into static state through a coroutine. The load starts on demand
 * from any read of IsConfigLoaded or LoadedConfig, or from Start. It builds a jar URL under
 * Application.dataPath's assets folder, fetches it with WWW and parses it with JsonUtility; until
 * the coroutine finishes, LoadedConfig returns null.
 */
using System.Collections;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Config
{
    public class ConfigLoader : MonoBehaviour
    {
        private const string _configFilename = "client_config.json";
        private static bool m_isConfigLoaded;
        private static bool m_isLoadingConfig;

        private static ClientConfig m_loadedConfig = null;
        public static bool IsConfigLoaded
        {
            get
            {
                CheckLoadConfig();
                return m_isConfigLoaded;
            }
            private set
            {
                m_isConfigLoaded = value;
            }
        }

        public static ClientConfig LoadedConfig
        {
            get
            {
                CheckLoadConfig();
                return m_loadedConfig;
            }
        }

        public static void CheckLoadConfig()
        {
            // A failed load leaves the config null, so later reads start another attempt.
            if (m_loadedConfig == null)
            {
                CoroutineTools.Invoke(LoadConfig());
            }
        }

        void Start()
        {
            CheckLoadConfig();
        }

        static IEnumerator LoadConfig()
        {
            // Stops overlapping coroutines when several reads arrive before the first load
            // completes.
            if (m_isLoadingConfig)
            {
                yield break;
            }

            m_isLoadingConfig = true;

            string streamingAssetsFolder = "jar:file://" + Application.dataPath + "!/assets/";
            string fullFilePath = streamingAssetsFolder + _configFilename;

            WWW www = new WWW(fullFilePath);

            yield return      www;

            if(www.error == null)
            {
                m_loadedConfig = JsonUtility.FromJson<ClientConfig>(www.text);
                Debug.Log("[ConfigLoader] Config loaded successfully."); 
            }
            else
            {
                m_loadedConfig = null;
                Debug.LogFormat("[ConfigLoader] Error loading config: {0}", www.error);
            }

            m_isLoadingConfig = false;
            // Set on success and on failure alike: it means an attempt finished, not that
            // LoadedConfig is non-null.
            IsConfigLoaded = true;
        }
    }
}
