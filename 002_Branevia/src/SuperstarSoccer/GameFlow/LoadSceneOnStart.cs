/*
 * Picks a scene on Start, using SceneToLoadFirstTime instead of SceneToLoad while the profile
 * reports a first start. It then loads that scene through LoadingManager or directly through
 * SceneManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using SRandom = System.Random;
using Branevia.SuperstarSoccer.UI.Controller;
using Branevia.SuperstarSoccer.Profile;

namespace Branevia.SuperstarSoccer.GameFlow
{
    public class LoadSceneOnStart : MonoBehaviour
    {
        public string SceneToLoad = string.Empty;
        public string SceneToLoadFirstTime = string.Empty;
        public bool LoadAsync = true;
        public bool UseLoadingManager = true;
        public LoadingManager.LoadingMode LoadingManagerMode = LoadingManager.LoadingMode.MainMenu;


        void Start()
        {
            string l_sceneToLoad = SceneToLoad;

            // The first-start state is cleared by GameFlowFacade.LoadGame, so this branch applies
            // until a match has been started.
            if (ProfileFacade.IsFirstStart())
            {
                l_sceneToLoad = SceneToLoadFirstTime;
            }

            if (UseLoadingManager)
            {
                // Sets the background flag to BlueFlag at once, before LoadingManager queues its
                // own next situation for the chosen mode.
                BGFlagController.SetSituation(BGFlagSituation.BlueFlag);
                LoadingManager.Load(LoadingManagerMode, l_sceneToLoad);
            }
            else
            {
                // Without the manager, LoadAsync picks between a blocking load and an async one;
                // neither shows the loading screen.
                if (!LoadAsync)
                {
                    SceneManager.LoadScene(l_sceneToLoad);
                }
                else
                {
                    SceneManager.LoadSceneAsync(l_sceneToLoad);
                }
            }
        }
    }
}
