/*
 * Runs scene changes behind a loading screen through a single persistent instance. The instance is
 * made from the "LoadingManager" prefab in Resources on first use. Each Load call goes through
 * InternalLoad, which refuses to start while m_loading is set. LoadRoutine then shows the
 * animation, passes through the EmptyTransition scene, loads the target scene and any additive
 * scenes in order, runs an optional end routine, and hides the screen. The screen's look and
 * timing for each mode come from m_loadingModesInfo, matched on Mode.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.UI.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.GameFlow
{
    public class LoadingManager : MonoBehaviour
    {
        public enum LoadingScreenState
        {
            Off,
            On
        };

        public enum LoadingMode
        {
            SplashScreen,
            Gameplay,
            MainMenu,
        };

        /// <summary>
        /// One entry per mode: InBool names the Animator bool that shows the screen, and the two
        /// delays are passed to CoroutineTools.WaitForRealSeconds around the load.
        /// </summary>
        [System.Serializable]
        public class LoadingModeInfoEntry
        {
            public LoadingMode Mode;
            public string InBool = "Show";
            public float DelayBeforeLoad;
            public float DelayBeforeHide;
            public BGFlagSituation FlagSituation;
        }

        private static LoadingManager m_instance;
        /// <summary>
        /// Polled by ShowLoadAnimation and HideLoadAnimation, and changed only through
        /// SetLoadScreenOn and SetLoadScreenOff.
        /// </summary>
        private LoadingScreenState m_loadScreenState;

        public List<LoadingModeInfoEntry> m_loadingModesInfo = new List<LoadingModeInfoEntry>();
        /// <summary>
        /// Used when a mode has no entry in the list: it uses the "Show" bool, zero delays and the
        /// enum's default flag situation.
        /// </summary>
        private LoadingModeInfoEntry m_defaultModeInfo = new LoadingModeInfoEntry();

        private Animator m_animator;

        /// <summary>
        /// Set by InternalLoad and cleared at the end of LoadRoutine. While it is set, new loads
        /// and the loading wheel calls do nothing.
        /// </summary>
        private bool m_loading = false;

        private static bool HasInstance()
        {
            if (m_instance == null)
            {
                // Awake runs during Instantiate and registers the new object as m_instance; the
                // assignment here sets the same component.
                var l_SceneTransitionPrefab = Resources.Load<GameObject>("LoadingManager");
                m_instance = GameObject.Instantiate(l_SceneTransitionPrefab).GetComponent<LoadingManager>();
            }

            return m_instance != null;
        }


        public static Coroutine Load(LoadingMode p_loadingMode, string SceneName, params string[] AdditiveSceneNames)
        {
            // Passes null as the end routine, so LoadRoutine skips that step.
            return Load(p_loadingMode, SceneName, null, AdditiveSceneNames);
        }

        public static Coroutine Load(LoadingMode p_loadingMode, string p_sceneName, string p_additiveSceneName, IEnumerator p_callOnLoadEnd = null)
        {
            return Load(p_loadingMode, p_sceneName, p_callOnLoadEnd, p_additiveSceneName);
        }

        public static Coroutine Load(LoadingMode p_loadingMode, string p_sceneName, string p_additiveSceneName, System.Action p_callOnLoadEnd = null)
        {
            // The action is wrapped in a one-step routine, so it runs at the same point an
            // IEnumerator callback would: after the additive scenes are in.
            return Load(p_loadingMode, p_sceneName, CallActionRoutine(p_callOnLoadEnd), p_additiveSceneName);
        }

        static IEnumerator CallActionRoutine(System.Action p_action)
        {
            if (p_action != null)
            {
                p_action();
            }
            yield break;
        }

        public static Coroutine Load(LoadingMode p_loadingMode, string SceneName, IEnumerator p_callOnLoadEnd, params string[] AdditiveSceneNames)
        {
            if (HasInstance())
            {
                return m_instance.InternalLoad(p_loadingMode, SceneName, AdditiveSceneNames, p_callOnLoadEnd);
            }

            return null;
        }

        public static void ShowLoadingWheel()
        {
            if (HasInstance())
            {
                // The wheel reuses the MainMenu entry's bool. During a scene load it is left
                // alone, so it cannot cut into the load animation.
                if (m_instance.m_loading)
                {
                    return;
                }

                LoadingModeInfoEntry l_entry = m_instance.GetModeInfo(LoadingMode.MainMenu);
                m_instance.m_animator.SetBool(l_entry.InBool, true);
            }
        }

        public static void HideLoadingWheel()
        {
            if (HasInstance())
            {
                if (m_instance.m_loading)
                {
                    return;
                }

                LoadingModeInfoEntry l_entry = m_instance.GetModeInfo(LoadingMode.MainMenu);
                m_instance.m_animator.SetBool(l_entry.InBool, false);
            }
        }

        private LoadingModeInfoEntry GetModeInfo(LoadingMode p_mode)
        {
            for (int i = 0; i < m_loadingModesInfo.Count; ++i)
            {
                if (m_loadingModesInfo[i].Mode == p_mode)
                {
                    return m_loadingModesInfo[i];
                }
            }

            // The first matching entry wins, so a duplicate mode after it is never used.
            return m_defaultModeInfo;
        }

        private void ClearTriggers()
        {
            for (int i = 0; i < m_loadingModesInfo.Count; ++i)
            {
                // Resets only the bools named in the list; a default entry's "Show" bool is not
                // cleared unless some entry also uses it.
                m_animator.SetBool(m_loadingModesInfo[i].InBool, false);
            }
        }

        private void Awake()
        {
            if (m_instance != null && m_instance != this)
            {
                // Destroys only this component, not its GameObject, so the first instance stays
                // the single one.
                Destroy(this);
            }
            else
            {
                DontDestroyOnLoad(gameObject);

                m_instance = this;
                m_animator = this.GetComponent<Animator>();

                // Set once, by whichever instance becomes m_instance first.
                Application.targetFrameRate = 60;
            }
        }

        private void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        #region State

        private void SetLoadScreenOn()
        {
            SetLoadScreenState(LoadingScreenState.On);
        }

        private void SetLoadScreenOff()
        {
            SetLoadScreenState(LoadingScreenState.Off);
        }

        private void SetLoadScreenState(LoadingScreenState p_state)
        {
            m_loadScreenState = p_state;
        }

        #endregion

        private Coroutine InternalLoad(LoadingMode p_loadingMode, string p_sceneName, string[] p_additiveScenes, IEnumerator p_callOnLoadEnd)
        {
            // A second request during a load returns null and is dropped, not queued.
            if (m_loading)
            {
                Debug.LogWarning("[LoadingManager::InternalLoad] Trying to load another scene before being done with the first.");
                return null;
            }

            m_loading = true;
            return StartCoroutine(LoadRoutine(p_loadingMode, p_sceneName, p_additiveScenes, p_callOnLoadEnd));
        }

        private IEnumerator LoadRoutine(LoadingMode p_loadingMode, string p_sceneName, string[] p_additiveScenes, IEnumerator p_callOnLoadEnd)
        {
            VirtualIncontrolsView.HideAllControls();

            LoadingModeInfoEntry l_loadingModeInfo = GetModeInfo(p_loadingMode);
            // Only queues the flag situation; it is chosen from the mode entry before the screen
            // appears.
            BGFlagController.SetNextSituation(l_loadingModeInfo.FlagSituation);

            AttachableItemData.UnloadInstance();

            // Blocks until the state reaches On; if SetLoadScreenOn is never called, the load
            // never moves past this point.
            yield return StartCoroutine(ShowLoadAnimation(l_loadingModeInfo.InBool));

            yield return null;

            yield return CoroutineTools.WaitForRealSeconds(l_loadingModeInfo.DelayBeforeLoad);

            //Load an empty scene, to make sure everything in our current scene is unloaded
            yield return SceneManager.LoadSceneAsync("EmptyTransition");

            //Save profile when switching scenes. We can save a little bit more often here
            //because we're not on Update.
            ProfileFacade.SaveProfileIfDirty();

            //Reset time scale in case last gameplay went horribly wrong
            TimescaleManager.Unpause();

            yield return null;

            // A single-mode load, so it replaces EmptyTransition; additive scenes are only loaded
            // after this finishes.
            yield return SceneManager.LoadSceneAsync(p_sceneName);

            yield return null;
            // Runs once after the main scene and again after the end routine, so assets from both
            // stages can be freed.
            Resources.UnloadUnusedAssets();

            yield return StartCoroutine(LoadAdditiveScenes(p_additiveScenes));

            if (p_callOnLoadEnd != null)
            {
                yield return StartCoroutine(p_callOnLoadEnd);
            }

            Resources.UnloadUnusedAssets();

            yield return CoroutineTools.WaitForRealSeconds(l_loadingModeInfo.DelayBeforeHide);

            // Not awaited: m_loading is cleared straight away, so the returned Coroutine ends and
            // a new load can start while the screen is still hiding.
            StartCoroutine(HideLoadAnimation(l_loadingModeInfo.InBool));

            m_loading = false;
        }

        private IEnumerator LoadAdditiveScenes(string[] p_additiveScenes)
        {
            for (int i = 0; i < p_additiveScenes.Length; ++i)
            {
                // Each scene finishes loading before the next one starts, so they arrive in array
                // order.
                yield return SceneManager.LoadSceneAsync(p_additiveScenes[i], LoadSceneMode.Additive);
            }
        }

        private IEnumerator ShowLoadAnimation(string p_trigger)
        {
            // Clears every configured bool first, so a screen left shown for another mode cannot
            // stay on beside this one.
            ClearTriggers();
            m_animator.SetBool(p_trigger, true);
            while (m_loadScreenState != LoadingScreenState.On)
            {
                yield return null;
            }
        }

        private IEnumerator HideLoadAnimation(string p_trigger)
        {
            m_animator.SetBool(p_trigger, false);

            while (m_loadScreenState != LoadingScreenState.Off)
            {
                yield return null;
            }
        }
    }
}
