/*
 * Queues and downloads asset bundles on a MonoBehaviour, keyed by lowercase name. LoadBundle keeps
 * the live status for each name in a dictionary and pushes it onto a min-heap by priority. A
 * negative priority starts the download coroutine at once. Update starts the lowest-numbered
 * queued bundle only when nothing is downloading, and first discards heap entries that were
 * superseded or already started. Scene loading waits on a bundle, then loads the scene from it.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.DataStructures;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.AssetManagement
{

    public class AssetBundleLoaderView : MonoBehaviour
    {

        /// <summary>
        /// Count of download coroutines in flight. Update starts a queued bundle only when this is
        /// zero.
        /// </summary>
        private int m_bundlesDownloading;
        private Dictionary<string, AssetBundleLoadStatus> m_bundleStatusByName = new Dictionary<string, AssetBundleLoadStatus>();

        private Heap<AssetBundleLoadStatus> m_bundlesToLoad = new MinHeap<AssetBundleLoadStatus>();

        internal AssetBundleLoadStatus LoadBundle(string p_bundleName, int p_version, int p_priority = -1)
        {
            //Set bundle name to lowercase
            string lowerCaseBundleName = p_bundleName.ToLowerInvariant();

            AssetBundleLoadStatus status;
            bool requeue = false;
            // When the name is already known, the stored status and its first version are kept,
            // and p_version is ignored.
            if (!m_bundleStatusByName.TryGetValue(lowerCaseBundleName, out status))
            {
                status = new AssetBundleLoadStatus(lowerCaseBundleName, p_version, p_priority);
                requeue = true;
            }

            // Example: a bundle queued at priority 5 and asked for again at 8 is refused with
            // null. Asked for at 2 before its download begins, it is replaced by a priority-2 copy
            // and queued again. Asked for at 5, it is returned unchanged.
            if (status.Priority != p_priority)
            {
                if (p_priority > status.Priority)
                {
                    Debug.LogError(string.Format("[AssetBundleLoaderView] Error loading bundle {0} with priority {1}: increasing priority is not permitted.", lowerCaseBundleName, p_priority, status.Priority));
                    return null;
                }
                else if (!status.DownloadStarted)
                {
                    AssetBundleLoadStatus replaced = status;
                    status = replaced.GetWithNewPriority(p_priority);
                    // The replaced status leaves the queue, so its listeners move to the new one.
                    status.OnBundleReady = replaced.OnBundleReady;
                    requeue = true;
                }
            }

            if (requeue)
            {
                m_bundleStatusByName[lowerCaseBundleName] = status;
                m_bundlesToLoad.Add(status);
            }

            // StartCoroutine runs the routine up to its first yield, so Request is already set
            // when this returns. Update later drops this status's heap entry as already started.
            if (p_priority < 0 && !status.DownloadStarted)
            {
                StartCoroutine(BundleDownloadRoutine(status));
            }

            return status;
        }


        IEnumerator BundleDownloadRoutine(AssetBundleLoadStatus p_bundleStatus)
        {
            m_bundlesDownloading++;

            bool useCaching = true;
            if (p_bundleStatus.BundleVersion < 0)
            {
                useCaching = false;
            }

            if (useCaching)
            {
                p_bundleStatus.Request = WWW.LoadFromCacheOrDownload(AssetBundleUtilities.BundleSource + p_bundleStatus.BundleName, p_bundleStatus.BundleVersion);
            }
            else
            {
                p_bundleStatus.Request = new WWW(AssetBundleUtilities.BundleSource + p_bundleStatus.BundleName);
            }


            // Waits for the WWW to finish. Listeners are dispatched only on success, but the
            // counter drops either way.
            yield return p_bundleStatus.Request;

            if (!string.IsNullOrEmpty(p_bundleStatus.Error))
            {
                Debug.LogError(string.Format("[AssetBundleLoaderView] There was an error loading bundle {0}: {1}", p_bundleStatus.BundleName, p_bundleStatus.Error));
            }
            else
            {
                p_bundleStatus.OnBundleReady.Dispatch(p_bundleStatus);
            }

            m_bundlesDownloading--;
        }

        internal Coroutine LoadSceneFromBundle(string p_sceneName, bool p_async, int p_bundleVersion, bool p_additive, string p_bundleName)
        {
            return StartCoroutine(LoadSceneFromBundleRoutine(p_sceneName, p_async, p_bundleVersion, p_additive, p_bundleName));
        }

        IEnumerator LoadSceneFromBundleRoutine(string p_sceneName, bool p_async, int p_bundleVersion, bool p_additive, string p_bundleName)
        {
            // With no bundle name the lowercased scene name is used. The default priority of -1
            // makes LoadBundle start the download at once, and the loop then polls once per frame.
            if (string.IsNullOrEmpty(p_bundleName))
            {
                p_bundleName = p_sceneName.ToLower();
            }

            var bundleStatus = LoadBundle(p_bundleName, p_bundleVersion);
            while (!bundleStatus.IsReady)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(bundleStatus.Error))
            {
                Debug.LogError(string.Format("[AssetBundleLoaderView] There was an error loading scene {0} from bundle {1}: {2}", p_sceneName, p_bundleName, bundleStatus.Error));
            }
            else if (p_async)
            {
                yield return bundleStatus.Bundle.LoadAllAssetsAsync();
                yield return SceneManager.LoadSceneAsync(p_sceneName, p_additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }
            else
            {
                bundleStatus.Bundle.LoadAllAssets();
                SceneManager.LoadScene(p_sceneName, p_additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
            }
        }

        private void Update()
        {
            //Remove downloading or replaced bundles from the queue
            while (m_bundlesToLoad.Count > 0 && (m_bundlesToLoad.GetMin().DownloadStarted || m_bundleStatusByName[m_bundlesToLoad.GetMin().BundleName] != m_bundlesToLoad.GetMin()))
            {
                // Only the heap top is checked, so a stale entry deeper down stays until it
                // reaches the top. An entry is stale once it is downloading, or once the
                // dictionary maps its name to a replacement.
                m_bundlesToLoad.ExtractDominating();
            }

            // Queued preloads therefore download one at a time and wait behind any immediate
            // download.
            if (m_bundlesDownloading == 0 && m_bundlesToLoad.Count > 0)
            {
                AssetBundleLoadStatus status = m_bundlesToLoad.ExtractDominating();
                StartCoroutine(BundleDownloadRoutine(status));
            }
        }
    }
}
