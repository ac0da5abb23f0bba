/*
 * Queues backend calls and sends them one at a time from a coroutine on a hidden GameObject kept
 * across scene loads. Call creates that object if needed, refuses work once the queue is full, and
 * wraps the typed callback in one that parses the raw JSON into T. The coroutine waits for the
 * config, takes the oldest call, signs its URL with an MD5 hash of the call, a fixed stub and the
 * current key, and retries until a response parses and is not an invalid_key error. Each parsed
 * response replaces the stored key used by the next request.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using System.Text;

using UnityEngine;
using LitJson;

using Branevia.SuperstarSoccer.Config;

namespace Branevia.SuperstarSoccer.Platform.v10.Call
{
    public class PlatformCaller : MonoBehaviour
    {
		/// <summary>
		/// Call refuses new calls once this many are waiting; a call already taken by the coroutine
		/// no longer counts toward the limit.
		/// </summary>
		private const int MaxQueuedCalls = 10;

        /// <summary>
        /// One queued request: relative call path, GET or POST, optional form data, a callback
        /// taking the raw JSON text, and a cancel flag checked before each attempt.
        /// </summary>
        public class CallData
        {
            public string Call;
            public CallMethod Method;
            public string PostData;
            public Action<string> Callback;
            public bool CancelCall;
        }

        public class CallInstance
        {
            private CallData m_callData;

            public CallInstance(CallData p_callData)
            {
                m_callData = p_callData;
            }

            public void Cancel()
            {
                // The flag stops a call the coroutine has already dequeued at its next attempt;
                // removing it from the queue covers calls not yet started.
                m_callData.CancelCall = true;

                for (var i = 0; i < m_callsQueue.Count; i++)
                {
                    if(m_callsQueue[i] == m_callData)
                    {
                        m_callsQueue.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Set after each finished request: Offline when the request reports an error, Online
        /// otherwise.
        /// </summary>
        public static ConnectionStatus LastCallStatus;

        private static PlatformCaller m_instance;

        /// <summary>
        /// Used by baseUrl only while no config has been loaded.
        /// </summary>
        private static string defaultBaseUrl = "https://ss2-backend.example/api/v10";
        /// <summary>
        /// Mixed into every request hash by GetHash.
        /// </summary>
        private static string callStub = "CALL_SIGNING_SECRET";

        /// <summary>
        /// Shared by all callers and the coroutine; index 0 is the next call to run.
        /// </summary>
        private static List<CallData> m_callsQueue = new List<CallData>();

        /// <summary>
        /// Key from the latest parsed response; while it is null, requests use the key text
        /// "empty".
        /// </summary>
        private Key m_currentKey;

        private static string baseUrl
        {
            get {
                if (ConfigLoader.LoadedConfig == null) {
                    Debug.LogWarning("[PlatformCaller] Config file not loaded, using default root endpoint");
                    return defaultBaseUrl;
                }

                return ConfigLoader.LoadedConfig.backend.rootEndpoint;
            }  
        }

        /// <summary>
        /// Adding the component makes Unity run its Start, which begins the call coroutine.
        /// </summary>
        private static void CheckInstance()
        {
            if (m_instance == null)
            {
                m_instance = new GameObject("__PlatformCaller").AddComponent<PlatformCaller>();
                GameObject.DontDestroyOnLoad(m_instance);
            }
        }

        private static void Log(string p_msg, params object[] p_args)
        {
        }

        /// <summary>
        /// Shortcut for a GET call with no post data.
        /// </summary>
        public static CallInstance Call<T>(string p_call, Action<T> p_callback = null) where T : BaseResult, new()
        {
            return Call(p_call, CallMethod.Get, null, p_callback);
        }

        public static CallInstance Call<T>(string p_call, CallMethod p_method, string p_postData, Action<T> p_callback = null) where T : BaseResult, new()
        {
            CheckInstance();

            // With a full queue the callback runs at once with an error result and no handle is
            // returned, so callers must allow a null handle.
            if (m_callsQueue.Count >= MaxQueuedCalls)
            {
				if (p_callback != null)
				{
					p_callback(new T()
					{
						status = "error",
						error = "call_queue_full"
					});
				}
                
				return null;
            }

            // If the JSON does not parse into T, the caller's callback still runs, with null.
            var data = new CallData()
            {
                Call = p_call,
                Method = p_method,
                PostData = p_postData,
                Callback = (string jsonResponse) =>
                {
                    if (p_callback != null)
                    {
                        T result = null;

                        if (jsonResponse != null)
                        {
                            try
                            {
                                result = JsonMapper.ToObject<T>(jsonResponse);
                            }
                            catch (JsonException je)
                            {
                                UnityEngine.Debug.Log(je.ToString());
                            }
                        }

                        p_callback(result);
                    }
                }
            };

            m_callsQueue.Add(data);

            var obj = new CallInstance(data);
            return obj;
        }

        /// <summary>
        /// Joins the unescaped call, the stub and the key with '?', hashes the UTF-8 bytes with MD5
        /// and returns 32 lowercase hex characters.
        /// </summary>
        static string GetHash(string p_call, string p_key)
        {
            // Only the hash uses the unescaped form; the URL keeps the call as queued.
            var unescapedCall = System.Uri.UnescapeDataString(p_call);

            string data = unescapedCall + '?' + callStub + '?' + p_key;
            
            var md5 = MD5.Create();
            byte[] inputBytes = System.Text.Encoding.UTF8.GetBytes(data);
            byte[] hash = md5.ComputeHash(inputBytes);

            // convert byte array to hex string
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < hash.Length; i++)
            {
                sb.Append(hash[i].ToString("x2"));
            }
            return sb.ToString();
        }

        IEnumerator ExecuteCallsRoutine()
        {
            // No call is sent before the config loader reports it is loaded.
            while (!ConfigLoader.IsConfigLoaded)
                yield return null;

            while (true)
            {
                while (m_callsQueue.Count == 0)
                    yield return null;

                // Removed before sending, so from here on only the cancel flag can stop this call.
                var callData = m_callsQueue[0];
                m_callsQueue.RemoveAt(0);
                
                // keep trying to call
                while (true)
                {
                    if (callData.CancelCall)
                        break;

                    // URL shape is base/hash/key/call, e.g. base/<hash>/empty/serverTime before
                    // any key has been received.
                    var key = m_currentKey != null ? m_currentKey._id : "empty";
                    var hash = GetHash(callData.Call, key);
                    var url = baseUrl + '/' + hash + '/' + key + '/' + callData.Call;
                    Log("Do call: {0}", url);

                    // GET or POST?
                    WWWForm form = null;
                    if (callData.Method == CallMethod.Post)
                    {
                        form = new WWWForm();
                        // A null or empty PostData still sends a POST, with an empty form.
                        if (!string.IsNullOrEmpty(callData.PostData))
                        {
                            form.AddField("data", callData.PostData);
                        }
                    }

                    WWW www;
                    if (callData.Method == CallMethod.Post)
                    {
                        www = new WWW(url, form);
                    }
                    else
                    {
                        www = new WWW(url);
                    }

                    yield return www;

                    // Network errors retry the same call after one second, with no limit on
                    // attempts.
                    if (www.error != null)
                    {
                        Log("CALL ERROR: {0}", www.error);
                        LastCallStatus = ConnectionStatus.Offline;

                        yield return new WaitForSeconds(1f);
                    }
                    else
                    {
                        LastCallStatus = ConnectionStatus.Online;

                        string resultJson = null;
                        try
                        {
                            // IPHONE CRASH
                            resultJson = www.text;
                        }
                        catch (System.Security.SecurityException se)
                        {
                            Debug.LogError(se.ToString());
                        }

                        Log("call result:");
                        if (resultJson != null)
                            Log(resultJson.Replace("{", "{{").Replace("}", "}}"));

                        BaseResult result = null;

                        if (resultJson != null)
                        {
                            try {
                                result = JsonMapper.ToObject<BaseResult>(resultJson);
                            } catch (JsonException je) {
                                UnityEngine.Debug.Log(je.ToString());
                            }
                        }

                        if (result != null)
                        {
                            // Every parsed response replaces the key, error responses included.
                            m_currentKey = result.key;

                            // An invalid_key error loops back at once and retries with the key
                            // just received; any other response, other errors included, goes to
                            // the callback and ends this call.
                            if (result.error != "invalid_key")
                            {
                                if (callData.Callback != null)
                                {
                                    callData.Callback(resultJson);
                                }

                                break;
                            }
                        }
                        else
                        {
                            // A response that cannot be read or parsed is retried after half a
                            // second.
                            Debug.LogError("[PlatformCaller] Call result is invalid. Something is very wrong here.");
                            yield return new WaitForSeconds(0.5f);
                        }
                    }
                }

                // One frame passes before the next queued call is taken.
                yield return null;
            }
        }

        void Start()
        {
            // The coroutine belongs to this component, so it stops if the component's object is
            // destroyed.
            StartCoroutine(ExecuteCallsRoutine());
        }
    }
}
