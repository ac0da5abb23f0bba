/*
 * Shows the average frame rate for each span longer than UpdatePeriod seconds, then resets both
 * counters. For example, 30 frames over 0.52 seconds displays 57.69.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour {

    public Text Display;

    public float UpdatePeriod = 0.5f;
    private float m_elapsedTime = 0.0f;
    private int m_elapsedFrames = 0;

    void Update () {
        m_elapsedTime += Time.deltaTime;
        m_elapsedFrames++;

        if ( m_elapsedTime > UpdatePeriod ) {
            float fps = m_elapsedFrames / m_elapsedTime;
            Display.text = fps.ToString( "0.00" );

            m_elapsedTime = 0;
            m_elapsedFrames = 0;
        }
    }
}
