/*
 * Plays a random sound from SoundsToPlay at random intervals between MinPeriod and MaxPeriod
 * seconds, counted down each frame.
 */
using Branevia.Sound;
using Branevia.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    class RandomSoundPlayerView : MonoBehaviour
    {
        public float MinPeriod = 5;
        public float MaxPeriod = 20;
        public float MinPeriodAfterEnable = 3;

        public List<string> SoundsToPlay = new List<string>();

        private float m_timeToPlaySound = 999f;

        private void Start()
        {
            m_timeToPlaySound = Random.Range(MinPeriod, MaxPeriod);
        }

        /// <summary>
        /// On the first enable this runs before Start while the timer still holds 999, so nothing
        /// changes. On re-enable, a remaining wait of 1 second is raised to MinPeriodAfterEnable (3
        /// by default).
        /// </summary>
        private void OnEnable()
        {
            if (m_timeToPlaySound < MinPeriodAfterEnable)
            {
                m_timeToPlaySound = MinPeriodAfterEnable;
            }
        }

        private void Update()
        {
            m_timeToPlaySound -= Time.deltaTime;
            if (m_timeToPlaySound < 0)
            {
                DoctorAudio.Play(RandomTools.GetRandomItem(SoundsToPlay));
                m_timeToPlaySound = Random.Range(MinPeriod, MaxPeriod);
            }
        }
    }
}
