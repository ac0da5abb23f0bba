/*
 * Shows the average framerate on the Text beside it. Update counts frames and adds up frame time.
 * Once that time passes UpdatePeriod, it writes frames divided by time through Format and starts a
 * new window.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets._Project.Scripts.SuperstarSoccer.UI.Component
{
    [RequireComponent(typeof(Text))]
    public class FramerateCounter : MonoBehaviour
    {
        float m_accumulatedTime;
        int m_accumulatedFrames;
        public string Format = "FPS: {0:0.00}";
        public float UpdatePeriod = 0.5f;

        void Update()
        {
            m_accumulatedFrames++;
            m_accumulatedTime += Time.deltaTime;

            if (m_accumulatedTime > UpdatePeriod)
            {
                var framerate = m_accumulatedFrames / m_accumulatedTime;
                var s = string.Format(Format, framerate);
                GetComponent<Text>().text = s;

                // Repeat keeps the time past the period, so 0.53 with a period of 0.5 leaves 0.03
                // to start the next window.
                m_accumulatedTime = Mathf.Repeat(m_accumulatedTime, UpdatePeriod);
                m_accumulatedFrames = 0;
            }
        }
    }
}
