/*
 * Deactivates its own game object once the attached AudioSource has been silent for three frames
 * in a row.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    [RequireComponent(typeof(AudioSource))]
    public class DisableGameObjectAfterPlaying : MonoBehaviour
    {
        private AudioSource m_source;
        private int m_framesWithoutPlaying;

        private void Awake()
        {
            m_source = GetComponent<AudioSource>();
        }

        private void OnEnable()
        {
            // Resetting the count on each enable gives a reused object the full run of silent
            // frames again.
            m_framesWithoutPlaying = 0;
        }

        private void LateUpdate()
        {
            if (!m_source.isPlaying)
            {
                m_framesWithoutPlaying++;
                //Deactivate
                if (m_framesWithoutPlaying > 2)
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // Any frame with the source playing breaks the run.
                m_framesWithoutPlaying = 0;
            }

        }
    }
}
