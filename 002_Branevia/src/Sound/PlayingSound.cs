using UnityEngine;

namespace Branevia.Sound
{
    /// <summary>
    /// Handle to a sound started by DoctorAudio. It is a struct, so default and empty handles
    /// (wrapping null) are safe: they never play and every call on them does nothing.
    /// </summary>
    public struct PlayingSound
    {
        private readonly AudioSource m_source;

        public PlayingSound(AudioSource p_source)
        {
            m_source = p_source;
        }

        public bool IsPlaying { get { return m_source != null && m_source.isPlaying; } }

        public bool IsLooping { get { return IsPlaying && m_source.loop; } }

        private DoctorAudio.Voice m_voice { get { return m_source != null ? m_source.GetComponent<DoctorAudio.Voice>() : null; } }

        public void Stop()
        {
            if (m_source != null)
            {
                m_source.Stop();
            }
        }

        public void SetPitch(float p_pitch)
        {
            if (m_source != null)
            {
                m_source.pitch = p_pitch;
            }
        }

        /// <summary>
        /// Restarts the volume from silence up to the group's volume over the duration.
        /// </summary>
        public void FadeIn(float p_duration)
        {
            if (IsPlaying && m_voice != null)
            {
                m_voice.FadeIn(p_duration);
            }
        }

        public void FadeOutAndStop(float p_duration)
        {
            if (!IsPlaying)
            {
                return;
            }
            if (m_voice != null)
            {
                m_voice.FadeOutAndStop(p_duration);
            }
            else
            {
                m_source.Stop();
            }
        }

        /// <summary>
        /// Loops the sound for the duration (counted from now, or added to the time still left),
        /// then fades it out over p_fadeOutDuration and stops it.
        /// </summary>
        public void LoopForDuration(float p_duration, bool p_addToRemaining, float p_fadeOutDuration)
        {
            if (IsPlaying && m_voice != null)
            {
                m_voice.LoopForDuration(p_duration, p_addToRemaining, p_fadeOutDuration);
            }
        }
    }
}
