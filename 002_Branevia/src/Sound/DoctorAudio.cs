using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Sound
{
    /// <summary>
    /// Plays sounds by group name. A group is a loaded GameObject named like the sound (for
    /// example a child of a character's audio group prefab); every AudioSource on it is one
    /// variation, holding a clip and its settings, and one is picked at random for each play.
    /// </summary>
    public static class DoctorAudio
    {
        private static Transform m_root;
        private static List<AudioSource> m_variations = new List<AudioSource>();

        /// <summary>
        /// Without a parent the sound is 2D; with one it follows the parent while playing.
        /// An unknown or empty name plays nothing and returns an empty PlayingSound.
        /// </summary>
        public static PlayingSound Play(string group, Transform parent = null, bool loop = false)
        {
            AudioSource source = CreateSource(group, loop);
            if (source != null)
            {
                if (parent != null)
                {
                    source.transform.SetParent(parent, false);
                }
                else
                {
                    source.spatialBlend = 0f;
                }
                source.Play();
            }
            return new PlayingSound(source);
        }

        /// <summary>
        /// Plays at a fixed world position; the sound does not follow anything afterwards.
        /// </summary>
        public static PlayingSound Play(string group, Vector3 position, bool loop)
        {
            AudioSource source = CreateSource(group, loop);
            if (source != null)
            {
                source.transform.position = position;
                source.Play();
            }
            return new PlayingSound(source);
        }

        private static AudioSource CreateSource(string p_group, bool p_loop)
        {
            if (string.IsNullOrEmpty(p_group))
            {
                return null;
            }

            // Sources this class created carry a Voice and are never taken as variations.
            m_variations.Clear();
            foreach (AudioSource candidate in Object.FindObjectsOfType<AudioSource>())
            {
                if (candidate.gameObject.name == p_group && candidate.GetComponent<Voice>() == null)
                {
                    m_variations.Add(candidate);
                }
            }
            if (m_variations.Count == 0)
            {
                return null;
            }
            AudioSource variation = m_variations[Random.Range(0, m_variations.Count)];
            m_variations.Clear();

            if (m_root == null)
            {
                m_root = new GameObject("__DoctorAudio").transform;
                Object.DontDestroyOnLoad(m_root);
            }
            GameObject soundObject = new GameObject(p_group);
            soundObject.transform.SetParent(m_root, false);

            AudioSource source = soundObject.AddComponent<AudioSource>();
            source.clip = variation.clip;
            source.volume = variation.volume;
            source.pitch = variation.pitch;
            source.spatialBlend = variation.spatialBlend;
            source.ignoreListenerPause = variation.ignoreListenerPause;
            source.loop = p_loop;

            Voice voice = soundObject.AddComponent<Voice>();
            voice.Source = source;
            voice.Volume = source.volume;
            return source;
        }

        /// <summary>
        /// Runs the fades and timed loops of one played sound and removes its object once it has
        /// stopped. Times are unscaled, so a paused match does not freeze them.
        /// </summary>
        internal class Voice : MonoBehaviour
        {
            internal AudioSource Source;
            internal float Volume;

            // Volume units per second: above zero fades in to Volume, below zero fades out and stops.
            private float m_fadeSpeed;
            private float m_loopTimeLeft = -1f;
            private float m_loopFadeOut;

            internal void FadeIn(float p_duration)
            {
                if (p_duration <= 0f)
                {
                    Source.volume = Volume;
                    m_fadeSpeed = 0f;
                    return;
                }
                Source.volume = 0f;
                m_fadeSpeed = Volume / p_duration;
            }

            internal void FadeOutAndStop(float p_duration)
            {
                if (p_duration <= 0f || Source.volume <= 0f)
                {
                    Source.Stop();
                    return;
                }
                m_fadeSpeed = -Source.volume / p_duration;
            }

            internal void LoopForDuration(float p_duration, bool p_addToRemaining, float p_fadeOutDuration)
            {
                Source.loop = true;
                m_loopTimeLeft = (p_addToRemaining && m_loopTimeLeft > 0f ? m_loopTimeLeft : 0f) + p_duration;
                m_loopFadeOut = p_fadeOutDuration;
            }

            private void Update()
            {
                if (Source == null || !Source.isPlaying)
                {
                    Destroy(gameObject);
                    return;
                }

                float deltaTime = Time.unscaledDeltaTime;
                if (m_loopTimeLeft >= 0f)
                {
                    m_loopTimeLeft -= deltaTime;
                    if (m_loopTimeLeft < 0f)
                    {
                        Source.loop = false;
                        if (m_fadeSpeed >= 0f)
                        {
                            FadeOutAndStop(m_loopFadeOut);
                        }
                    }
                }

                if (m_fadeSpeed > 0f)
                {
                    Source.volume = Mathf.MoveTowards(Source.volume, Volume, m_fadeSpeed * deltaTime);
                    if (Source.volume >= Volume)
                    {
                        m_fadeSpeed = 0f;
                    }
                }
                else if (m_fadeSpeed < 0f)
                {
                    Source.volume = Mathf.MoveTowards(Source.volume, 0f, -m_fadeSpeed * deltaTime);
                    if (Source.volume <= 0f)
                    {
                        Source.Stop();
                    }
                }
            }
        }
    }
}
