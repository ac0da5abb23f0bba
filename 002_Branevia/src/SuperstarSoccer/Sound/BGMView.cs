using System.Collections.Generic;
using Branevia.Sound;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    /// <summary>
    /// Background Music Auto-Fade
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    internal class BGMView : MonoBehaviour
    {
        /// <summary>
        /// Duration(In second) for Fade In
        /// </summary>
        private const float FADE_TIME = 0.7f;

        /// <summary>
        /// On the inverse of time value. In unit per second.
        /// The higher the value, the quicker the rate of fading.
        /// </summary>
        private static float m_fadeSpeed { get { return 1 / FADE_TIME; } }

        public bool IgnoreListenerPause = true;

        /// <summary>
        /// Automatically disable game object(at the end of the frame) if clip not played in Loop play mode.
        /// </summary>
        public bool DisableAfterFinished;

        /// <summary>
        /// Automatically destroy game object(at the end of the frame) if clip not played.
        /// </summary>
        public bool DestroyAfterFading;

        /// <summary>
        /// When flag is enabled, grand game object is un-parented throughout visited scenes
        /// </summary>
        public bool Persistent;

        /// <summary>
        /// Priority of BGM.
        /// The higher the value, the bigger the priority.
        /// For example, when two BGM is playing, the one with higher priority become the current, and the other is fading.
        /// </summary>
        public int Priority;
        
        /// <summary>
        /// Stamp taken from a shared counter on each enable; among equal priorities the most
        /// recently enabled BGM sorts first.
        /// </summary>
        private int m_instanceOrder;
        private static int m_globalOrder = 0;
        /// <summary>
        /// Kept sorted by CompareFunction so index 0 is always the BGM that fades in; every other
        /// entry fades toward silence.
        /// </summary>
        private static List<BGMView> m_currentBgms = new List<BGMView>();
        private static BGMView m_currentBgm { get { return m_currentBgms.Count > 0 ? m_currentBgms[0] : null; } }
        private int m_framesWithoutPlaying;
        private AudioSource m_audio;
        private float m_defaultVolume;

        private float m_fadeVolume
        {
            // Fade level as a fraction of the volume read in Awake, e.g. volume 0.4 with default
            // 0.8 gives 0.5.
            get { return m_audio.volume / m_defaultVolume; }
            set { m_audio.volume = m_defaultVolume * value; }
        }

        private void Awake()
        {
            if (Persistent)
            {
                transform.parent = null;
                DontDestroyOnLoad(this);
            }

            m_audio = GetComponent<AudioSource>();
            m_defaultVolume = m_audio.volume;            

            // The first BGM starts at full volume; any later one starts silent and fades in only
            // if it sorts to the front.
            if (m_currentBgm == null)
            {
                m_fadeVolume = 1;
            }
            else
            {
                m_fadeVolume = 0;
            }

            m_audio.ignoreListenerPause = IgnoreListenerPause;
        }
        
        private void RemoveFromList()
        {
            // Loops until every copy is gone, so a stray duplicate entry cannot keep this view in
            // the list.
            while (m_currentBgms.Contains(this))
            {
                m_currentBgms.Remove(this);
            }
            m_currentBgms.Sort(CompareFunction);
        }
        private int CompareFunction(BGMView a, BGMView b)
        {
            if (a.Priority != b.Priority)
            {
                // Descending order: higher Priority first, then higher instance order, so the
                // newest of equal priority wins.
                return b.Priority - a.Priority;
            }
            else
            {
                return b.m_instanceOrder - a.m_instanceOrder;
            }
        }

        private void OnEnable()
        {
            // Same clip name as the current BGM means the music is already playing, so this copy
            // removes itself instead of restarting the track.
            if (m_currentBgm != null && m_currentBgm.m_audio != null && m_currentBgm.m_audio.clip.name.Equals(m_audio.clip.name))
            {
                m_audio.Stop();
                Destroy(gameObject);
                return;
            }

            // Clears any earlier entry so re-enabling takes a fresh order stamp rather than being
            // listed twice.
            RemoveFromList();
            m_instanceOrder = m_globalOrder++;
            m_currentBgms.Add(this);
            m_currentBgms.Sort(CompareFunction);
            m_framesWithoutPlaying = 0;
        }

        private void OnDisable()
        {
            RemoveFromList();
        }

        private void OnDestroy()
        {
            RemoveFromList();
        }

        private void Update()
        {
            //Fade In if current
            float expectedVolume = m_currentBgm == this ? 1 : 0;
            // With FADE_TIME 0.7 a full fade from 0 to 1 takes 0.7 s of unscaled time, so fading
            // continues while time is paused.
            float nextVolume = Mathf.MoveTowards(m_fadeVolume, expectedVolume, m_fadeSpeed * Time.unscaledDeltaTime);

            //Optimize: disable audio if inaudiable
            if (nextVolume > 0.0001f)
            {
                m_audio.enabled = true;
                m_fadeVolume = nextVolume;
            }
            else
            {
                // The source is switched off near silence, which stops playback; m_fadeVolume is
                // not written here, so it stays at its last audible value.
                m_audio.enabled = false;
            }


            if (!m_audio.isPlaying)
            {
                m_framesWithoutPlaying++;
            }
            else
            {
                m_framesWithoutPlaying = 0;
            }

            //Destroy
            if (DestroyAfterFading && m_framesWithoutPlaying > 2)
            {
                Destroy(gameObject);
            }
            //Deactivate
            if (DisableAfterFinished && !m_audio.loop && m_framesWithoutPlaying > 2)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
