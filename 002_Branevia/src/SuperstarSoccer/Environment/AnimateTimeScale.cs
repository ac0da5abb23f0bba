/*
 * Drives Unity's global Time.timeScale from the animatable CurrentTimeScale field. Once the field
 * returns to about 1, or the component is disabled, it restores whatever scale was in place
 * beforehand.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment
{
    /// <summary>
    /// Just adds some capabilities to actually allow timescale animation without tinkering with Unity's timescale
    /// </summary>
	public class AnimateTimeScale : MonoBehaviour
    {
        private bool m_timeScaleWasSet = false;
        private float m_oldTimeScale = 0.0f;

        public float CurrentTimeScale = 1.0f;

        /// <summary>
        /// Within 0.01 of one counts as one, so a value of 0.995 leaves the global scale untouched.
        /// </summary>
        bool AlmostOne( float p_value )
        {
            return Mathf.Abs(p_value - 1.0f) < 0.01f;
        }

        void Update()
        {
            if(AlmostOne(CurrentTimeScale))
            {
                if(m_timeScaleWasSet)
                {
                    // Turn it off 
                    Time.timeScale = m_oldTimeScale;
                    m_timeScaleWasSet = false;
                }
            }
            else
            {
                // Saved only on the first frame of an override, so the value restored later is the
                // scale from before this component took over.
                if(!m_timeScaleWasSet)
                {
                    m_timeScaleWasSet = true;
                    m_oldTimeScale = Time.timeScale;                    
                }

                Time.timeScale = CurrentTimeScale;
            }
        }

        void OnDisable()
        {
            if (m_timeScaleWasSet)
            {                
                Time.timeScale = m_oldTimeScale;
                m_timeScaleWasSet = false;
            }
        }
    }
}
