/*
 * Runs the one-time start-up: it initializes the profile, starts social sign-in and checks the
 * config. The static m_hasInitialized flag makes later instances, in any scene, skip the work.
 */
using UnityEngine;
using UnityEngine.UI;
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.SocialFeatures;

namespace Branevia.SuperstarSoccer.GameFlow
{
    public class GlobalInitializer : MonoBehaviour
    {
        public bool InitializeOnStart = true;

        private static bool m_hasInitialized = false;

        void Start()
        {
            if (InitializeOnStart)
            {
                Initialize();
            }
        }

        public void Initialize()
        {
            if (!m_hasInitialized)
            {
                ProfileFacade.Initialize();

                SocialManager.Instance.Initialize();
                // The profile is initialized again when authentication reports back, whatever the
                // success value. That can happen after m_hasInitialized has already been set
                // below.
                SocialManager.Instance.Authenticate((success) => {
                    ProfileFacade.Initialize();
                });

                ConfigLoader.CheckLoadConfig();

                m_hasInitialized = true;
            }
        }
    }
}
