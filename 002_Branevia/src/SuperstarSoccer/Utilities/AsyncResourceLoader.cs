/*
 * Loads an asset from Resources without blocking and passes it to a callback when the request
 * finishes, running the wait as a coroutine through CoroutineTools.
 */
using System.Collections;

using UnityEngine;
using UnityEngine.Events;

namespace Branevia.SuperstarSoccer.Utilities
{
    public static class AsyncResourceLoader
    {
        public static Branevia.Utilities.CoroutineTools.CoroutineProxy Load<T>(string p_path, UnityAction<T> p_callback) where T : UnityEngine.Object
        {
            return Branevia.Utilities.CoroutineTools.Invoke(AsyncLoadCoroutine(p_path, p_callback));
        }

        private static IEnumerator AsyncLoadCoroutine<T>(string p_path, UnityAction<T> p_callback) where T : UnityEngine.Object
        {
            ResourceRequest request = Resources.LoadAsync(p_path, typeof(T));
            yield return request;
            // The `as T` cast yields null if nothing was found at the path.
            p_callback(request.asset as T);
        }
    }
}
