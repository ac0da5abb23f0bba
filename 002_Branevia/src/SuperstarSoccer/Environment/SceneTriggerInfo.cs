/*
 * Exposes one scene-wide set of animation signal flags through a static property. The last
 * instance to run Awake registers itself, and reads fall back to a shared all-false default object
 * when no instance is registered, so callers never receive null.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment
{
    public class SceneTriggerInfo : MonoBehaviour
    {
        [System.Serializable]
        public class AnimationSignalsSentData
        {
            public bool MatchStart;
            public bool ResetPositionsOnGoal;
            public bool MatchResumeOnGoal;
        }

        [Header("Settings for animation-triggered stuff")]
        [SerializeField]
        private AnimationSignalsSentData m_animationSignalsSent = new AnimationSignalsSentData();

        private static SceneTriggerInfo m_instance = null;
        private static readonly AnimationSignalsSentData m_noAnimationSignalsSent = new AnimationSignalsSentData();

        private void Awake()
        {
            // A later instance overwrites this reference, and nothing in this class clears it.
            m_instance = this;
        }

        #region Public interface

        public static AnimationSignalsSentData AnimationSignalsSent {
            get {
                // Unity's overloaded equality also treats a destroyed instance as null, so the
                // default flags are returned once the registered object is gone.
                if (m_instance == null)
                {
                    return m_noAnimationSignalsSent;
                }
                return m_instance.m_animationSignalsSent;
            }
        }

        #endregion
    }
}
