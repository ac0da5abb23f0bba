/*
 * Moves a piston between a down transform and an up transform in a repeating four-phase cycle:
 * wait up, go down along a curve, wait down, go up along a curve. Awake turns the four durations
 * into phase end times. Each frame, Update places the piston by interpolating between the two
 * transforms with a progress value, where 1 is up and 0 is down. The stomp sound plays once per
 * cycle on reaching the bottom.
 */
using Branevia.Sound;
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View
{
    public class MovingPiston : MonoBehaviour
    {
        public Transform Piston;
        public Transform UpPosition;
        public Transform DownPosition;
        public GameObject UpFX;
        public GameObject DownFX;
        public float UpWaitingTime;
        public float GoingDownTime;
        public float DownWaitingTime;
        public float GoingUpTime;
        public AnimationCurve GoingDownCurve;
        public AnimationCurve GoingUpCurve;
        public float StartDelay;
        public bool ConsiderRotation;
        public string StompSound = string.Empty;

        private float m_currentTime;
        private float m_upWaitingEnd;
        private float m_goingDownEnd;
        private float m_downWaitingEnd;
        private float m_totalDuration;
        private bool m_hasPlayedStompingSound;

        private void Awake()
        {
            // The phase ends are cumulative. With phase times of 1, 0.5, 2 and 0.5 seconds, the
            // ends are 1, 1.5 and 3.5, and the whole cycle lasts 4.
            m_upWaitingEnd = UpWaitingTime;
            m_goingDownEnd = m_upWaitingEnd + GoingDownTime;
            m_downWaitingEnd = m_goingDownEnd + DownWaitingTime;
            m_totalDuration = UpWaitingTime + GoingDownTime + DownWaitingTime + GoingUpTime;
            m_currentTime = -StartDelay;
        }

        private void Update()
        {
            // Repeat wraps time into the range 0 to total duration. While time is still negative
            // the piston waits, so StartDelay holds it back before the first cycle.
            m_currentTime += Time.deltaTime;
            if (m_currentTime < 0f)
            {
                return;
            }
            m_currentTime = Mathf.Repeat(m_currentTime, m_totalDuration);

            float progress;
            if (m_currentTime < m_upWaitingEnd)
            {
                // The FX objects are switched only when both are assigned.
                if (UpFX != null && DownFX != null)
                {
                    UpFX.SetActive(false);
                    DownFX.SetActive(true);
                }
                progress = 1f;
            }
            else if (m_currentTime < m_goingDownEnd)
            {
                if (UpFX != null && DownFX != null)
                {
                    UpFX.SetActive(true);
                    DownFX.SetActive(false);
                }
                // The curve input runs from 0 to 1 over the descent and its output is inverted, so
                // a curve rising from 0 to 1 moves the piston from up to down.
                progress = 1f - GoingDownCurve.Evaluate((m_currentTime - m_upWaitingEnd) / GoingDownTime);
            }
            else if (m_currentTime < m_downWaitingEnd)
            {
                progress = 0f;
                // This flag limits the sound to one play per bottom wait; it is cleared during the
                // rise.
                if (!m_hasPlayedStompingSound)
                {
                    m_hasPlayedStompingSound = true;
                    DoctorAudio.Play(StompSound);
                }
            }
            else
            {
                progress = GoingUpCurve.Evaluate((m_currentTime - m_downWaitingEnd) / GoingUpTime);
                m_hasPlayedStompingSound = false;
            }

            Piston.position = Vector3.Lerp(DownPosition.position, UpPosition.position, progress);
            if (ConsiderRotation)
            {
                Piston.rotation = Quaternion.Slerp(DownPosition.rotation, UpPosition.rotation, progress);
            }
        }
    }
}
