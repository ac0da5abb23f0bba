/*
 * Plays the named sound through DoctorAudio: at this object's position when m_is3D is set,
 * otherwise through the plain call with the name only.
 */
using Branevia.Sound;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class PlaySoundAction : TriggerAction
    {
        [SerializeField]
        private string m_soundToPlay;
        [SerializeField]
        private bool m_is3D;

        public override void Action()
        {
            if (m_is3D)
            {
                DoctorAudio.Play(m_soundToPlay, this.transform.position, false);
            }
            else
            {
                DoctorAudio.Play(m_soundToPlay);
            }
        }
    }
}
