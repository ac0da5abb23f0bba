/*
 * Applies the profile's music, sound-effect and narrator on/off settings to three exposed
 * parameters of one AudioMixer. A single live instance is kept in a static field, so the static
 * Update methods can be called from anywhere after a setting changes; they do nothing while no
 * instance exists. Start applies all three once when the component starts.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace Branevia.SuperstarSoccer.Profile.View
{
    public class ProfileAudio : MonoBehaviour
    {
        public AudioMixer SS2Mixer;
        public float OffVolume = -100;
        public string NarratorMixerParameter = "CommentaryVolume";
        public string MusicMixerParameter = "MusicVolume";
        public string SfxMixerParameter = "SfxVolume";

        private static ProfileAudio m_instance = null;

        /// <summary>
        /// A second copy destroys only its own component, leaving the first as the one the static
        /// methods use.
        /// </summary>
        void Awake()
        {
            if(m_instance != null)
            {
                Destroy(this);
                return;
            }

            m_instance = this;
        }

        // Use this for initialization
        void Start ()
        {
            UpdateMusicState();
            UpdateSfxState();
            UpdateNarratorState();
        }
        
        void OnDestroy()
        {
            // Only the registered instance clears the field, so a destroyed duplicate does not
            // disconnect the live one.
            if(m_instance == this)
            {
                m_instance = null;
            }
        }

        public static void UpdateMusicState()
        {
            if(m_instance != null)
            {
                bool musicOn;
                float musicVolume;
                ProfileFacade.GetMusicSettings(out musicOn, out musicVolume);

                if(musicOn)
                {
                    // ClearFloat hands the parameter back to the mixer's own value; when the
                    // setting is off it is forced to OffVolume instead, -100 unless changed in the
                    // Inspector.
                    m_instance.SS2Mixer.ClearFloat(m_instance.MusicMixerParameter);
                }
                else
                {
                    m_instance.SS2Mixer.SetFloat(m_instance.MusicMixerParameter, m_instance.OffVolume);
                }
            }
        }

        public static void UpdateSfxState()
        {

            if(m_instance != null)
            {

                bool sfxOn;
                float sfxVolume;
                ProfileFacade.GetSoundEffectsSettings(out sfxOn, out sfxVolume);

                if(sfxOn)
                {
                    m_instance.SS2Mixer.ClearFloat(m_instance.SfxMixerParameter);
                }
                else
                {
                    m_instance.SS2Mixer.SetFloat(m_instance.SfxMixerParameter, m_instance.OffVolume);
                }
            }
        }

        public static void UpdateNarratorState()
        {

            if(m_instance != null)
            {

                bool narratorOn;
                float narratorVolume;
                ProfileFacade.GetNarratorSettings(out narratorOn, out narratorVolume);

                if(narratorOn)
                {
                    m_instance.SS2Mixer.ClearFloat(m_instance.NarratorMixerParameter);
                }
                else
                {
                    m_instance.SS2Mixer.SetFloat(m_instance.NarratorMixerParameter, m_instance.OffVolume);
                }
            }
        }
    }
}
