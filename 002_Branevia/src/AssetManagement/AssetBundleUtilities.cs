/*
 * Static entry point for bundle loading: it builds bundle paths and forwards calls to one loader
 * component on a hidden, persistent GameObject. LoadBundle and LoadSceneFromBundle use the
 * loader's default negative priority and start at once. RequestBundlePreload passes its priority
 * along, so a non-negative value waits in the loader's queue.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.AssetManagement
{
    public class AssetBundleUtilities : MonoBehaviour
    {

        // Folder holding the bundles
        private const string m_bundlesPath = "metadata";

        private static string m_source;

        // Source of the AssetBundles. It checks platform and returns correct url. Add tags for new platforms.
        internal static string BundleSource
        {
            get
            {
                if (string.IsNullOrEmpty(m_source))
                {
                    m_source = Application.dataPath;
                    m_source += "/" + m_bundlesPath + "/";

                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                        case RuntimePlatform.OSXPlayer:
                        case RuntimePlatform.WindowsPlayer:
                        case RuntimePlatform.WindowsEditor:
                            m_source = "file://" + m_source;
                            break;
                    }
                }
                return m_source;
            }
        }

        public static string LocalBundleSource
        {
            get
            {
                // Not cached; it points at the bundle folder one level above dataPath and has no
                // trailing slash.
                return Application.dataPath + "/../" + m_bundlesPath;
            }
        }

        public static string GetRuntimeBundlesPath(string p_rootPath)
        {
            string path = p_rootPath;
            // Example: "C:/game" becomes "C:/game/metadata", and "C:/game/" gives the same result.
            if (!path.EndsWith("/"))
            {
                path += "/";
            }

            path += m_bundlesPath;
            return path;
        }

        private static AssetBundleLoaderView _proxy;
        private static AssetBundleLoaderView m_proxy
        {
            get
            {
                // Unity's null check is also true for a destroyed component, so a new proxy is
                // made then. DontDestroyOnLoad keeps the proxy and its coroutines alive through
                // scene loads.
                if (_proxy == null)
                {
                    var go = new GameObject("__AssetBundleLoader proxy object");
                    _proxy = go.AddComponent<AssetBundleLoaderView>();
                    DontDestroyOnLoad(_proxy);
                }

                return _proxy;
            }
        }

        public static AssetBundleLoadStatus LoadBundle(string p_bundleName, int p_version)
        {
            return m_proxy.LoadBundle(p_bundleName, p_version);
        }

        public static Coroutine LoadSceneFromBundle(string p_sceneName, bool p_async, int p_bundleVersion, bool p_additive = false, string p_bundleName = null)
        {
            return m_proxy.LoadSceneFromBundle(p_sceneName, p_async, p_bundleVersion, p_additive, p_bundleName);
        }

        public static AssetBundleLoadStatus RequestBundlePreload(string p_bundleName, int p_version, int p_priority)
        {
            return m_proxy.LoadBundle(p_bundleName, p_version, p_priority);
        }
    }
}
