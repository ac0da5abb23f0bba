/*
 * Measures the audio listener's output level each frame. It can print the level to a Text on this
 * object, move a pivot between two transforms and set a slider, all from one 0–1 progress value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
    public class SoundLevelReader : MonoBehaviour 
    {
        public float MinDb = -5;
        public float MaxDb;
        public Transform TargetPivot;
        public Transform TargetMin;
        public Transform TargetMax;
        public Slider TargetSlider;

	    private float[] m_buffer = new float[64];

	    private float GetOutputLevel()
	    {
			// Fills the 64-sample buffer with the latest output of channel 0.
			AudioListener.GetOutputData(m_buffer, 0);
		    float accumVolume = 0;
		
		    for(int i = 0; i < m_buffer.Length; ++i)
		    {
                accumVolume += m_buffer[i] * m_buffer[i];
            }

            accumVolume /= m_buffer.Length;

            // This is the root mean square of the samples, then log10. An RMS of 0.1 returns -1,
            // and silence gives negative infinity.
            return Mathf.Log10(Mathf.Sqrt(accumVolume));
	    }

        private Text m_text;

        void Awake()
        {
            m_text = GetComponent<Text>();
        }

	    // Update is called once per frame
	    void Update () 
        {
            float volume = GetOutputLevel();

		    if(m_text != null)
			    m_text.text = string.Format("Sound level: {0:0.000} dB", volume);

            // InverseLerp clamps to 0–1. With MinDb -5 and MaxDb 0, a level of -1 gives 0.8, and
            // negative infinity gives 0.
            float progress = Mathf.InverseLerp(MinDb, MaxDb, volume);

		    if(TargetPivot != null && TargetMin != null && TargetMax != null)
			    TargetPivot.position = Vector3.Lerp(TargetMin.position, TargetMax.position, progress);

		    if(TargetSlider != null)
			    TargetSlider.value = progress;
	    }
    }
}
