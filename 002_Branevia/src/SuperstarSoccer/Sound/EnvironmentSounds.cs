/*
 * Gives static access to the crowd sounds set up on the live scene object. Each public method
 * forwards to the instance whose Awake ran last. When no instance exists or its name field is
 * empty, the method returns a new PlayingSound wrapping null instead of calling DoctorAudio.
 */
using Branevia.Sound;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    public class EnvironmentSounds : MonoBehaviour
    {
        // Instance ============
        private static EnvironmentSounds m_instance;

        public static PlayingSound PlayCrowdLoopSfx()
        {
            if (m_instance != null)
            {
                return m_instance.InternalPlayCrowdLoopSfx();
            }

            return new PlayingSound(null);
        }

        public static PlayingSound PlayCrowdGoalSfx()
        {
            if (m_instance != null)
            {
                return m_instance.InternalPlayCrowdGoalSfx();
            }

            return new PlayingSound(null);
        }

        public static PlayingSound PlayCrowdExcitedSfx()
        {
            if (m_instance != null)
            {
                return m_instance.InternalPlayCrowdExcitedSfx();
            }

            return new PlayingSound(null);
        }

        public static PlayingSound PlayCrowdSurprisedSfx()
        {
            if (m_instance != null)
            {
                return m_instance.InternalPlayCrowdSurprisedSfx();
            }

            return new PlayingSound(null);
        }

        // Unity messages ==============
        [SerializeField] private string m_crowdLoopSfxName;
        /// <summary>
        /// Like the loop name, these are set in the inspector, and an empty name makes its method
        /// return the null-wrapped sound.
        /// </summary>
        [SerializeField] private string m_crowdGoalSfxName;
        [SerializeField] private string m_crowdExcitedSfxName;
        [SerializeField] private string m_crowdSurprisedSfxName;

        private void Awake()
        {
            m_instance = this;
        }

        private void OnDestroy()
        {
            // Clearing only when this object is still the registered instance keeps an older
            // object's destruction from unsetting a newer instance.
            if (m_instance == this)
                m_instance = null;
        }

        // ==============
        private PlayingSound InternalPlayCrowdLoopSfx()
        {
            // The crowd loop passes true as the third DoctorAudio.Play argument, where the goal,
            // excited and surprised sounds pass false.
            return string.IsNullOrEmpty(m_crowdLoopSfxName) ? new PlayingSound(null) : DoctorAudio.Play(m_crowdLoopSfxName, null, true);
        }

        private PlayingSound InternalPlayCrowdGoalSfx()
        {
            return string.IsNullOrEmpty(m_crowdGoalSfxName) ? new PlayingSound(null) : DoctorAudio.Play(m_crowdGoalSfxName, null, false);
        }

        private PlayingSound InternalPlayCrowdExcitedSfx()
        {
            return string.IsNullOrEmpty(m_crowdExcitedSfxName) ? new PlayingSound(null) : DoctorAudio.Play(m_crowdExcitedSfxName, null, false);
        }

        private PlayingSound InternalPlayCrowdSurprisedSfx()
        {
            return string.IsNullOrEmpty(m_crowdSurprisedSfxName) ? new PlayingSound(null) : DoctorAudio.Play(m_crowdSurprisedSfxName, null, false);
        }
    }
}
