/*
 * Plays a list of sound names one after another as a triggered event, then reports completion with
 * FinishEvent. Execute starts the sequence as a coroutine via CoroutineTools. Halt stops that
 * coroutine and fades out whatever is playing.
 */
using Branevia.SuperstarSoccer.Signals;
using Branevia.Sound;

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Sound
{
    public class SoundEventInfo : TriggeredEventInfo
    {
        private CoroutineTools.CoroutineProxy m_playingCR;
        private PlayingSound m_currentSound;

        private IList<string> m_soundNames;

        public SoundEventInfo(SoundTriggerable p_owner, IList<string> p_sounds) : base(p_owner)
        {
            m_soundNames = p_sounds;
        }

        public override void Execute()
        {
            m_playingCR = CoroutineTools.Invoke(PlaySounds(m_soundNames));
        }

        public override void Halt()
        {
            if (m_playingCR != null)
            {
                m_playingCR.StopCoroutine();
            }
            m_currentSound.FadeOutAndStop(0.2f);
        }

        /// <summary>
        /// Each sound starts only after the previous one stops playing, checked once per frame; a
        /// null list finishes immediately. Halting ends the coroutine before FinishEvent is
        /// reached.
        /// </summary>
        private IEnumerator PlaySounds(IList<string> p_sounds)
        {
            if (p_sounds != null)
            {
                for (int i = 0; i < p_sounds.Count; i++)
                {
                    m_currentSound = DoctorAudio.Play(p_sounds[i], null, false);
                    while (m_currentSound.IsPlaying)
                    {
                        yield return null;
                    }
                }
            }
            FinishEvent();
        }
    }
}
