/*
 * Shows a "3", "2", "1", "GO!" countdown on a UI Text, one label per second, and then starts or
 * resumes the match. The component stays disabled, so Update does not run, until the static
 * StartCountDown enables the one registered instance. OnEnable restarts the sequence from "3" and
 * OnDisable hides the label. The first countdown after Awake or a match reset calls
 * MatchController.StartMatch, and later ones call ResumeMatch.
 */
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.Match
{
    public class MatchCountDown : MonoBehaviour
    {
        public Text Label;

        /// <summary>
        /// Set in Awake, so StartCountDown needs an instance that has already awoken.
        /// </summary>
        private static MatchCountDown m_instance;

        private float m_timer;
        private int m_labelIndex;

        private string[] m_labels = { "3", "2", "1", "GO!" };

        /// <summary>
        /// Chooses between StartMatch and ResumeMatch when a countdown ends; only Initialize clears
        /// it.
        /// </summary>
        private bool m_gameStarted;

        #region Awake/Enable/Disable

        private void Awake()
        {
            m_instance = this;

            Initialize();
            // On every match reset the component switches off and the next countdown starts the
            // match instead of resuming it.
            Signals.Match.OnMatchReset.AddListener(Initialize);
        }

        private void Initialize()
        {
            enabled = false;
            m_gameStarted = false;
        }

        private void OnDestroy()
        {
            Signals.Match.OnMatchReset.RemoveListener(Initialize);
        }

        public static void StartCountDown()
        {
            m_instance.enabled = true;
            Signals.Match.OnMatchCountdownStart.Dispatch();
        }

        private void OnEnable()
        {
            m_labelIndex = 0;
            // One second per label; the first label is already showing when the countdown is
            // enabled.
            m_timer = 1;
            Label.enabled = true;
            Label.text = m_labels[m_labelIndex];
        }

        private void OnDisable()
        {
            Label.enabled = false;
        }
        #endregion

        private void OnCountDownFinished()
        {
            if (!m_gameStarted)
            {
                m_gameStarted = true;
                MatchController.StartMatch();
            }
            else
            {
                MatchController.ResumeMatch();
            }
        }

        private void Update()
        {
            m_timer -= Time.deltaTime;

            if (m_timer <= 0)
            {
                if (m_labelIndex < m_labels.Length - 1)
                {
                    ++m_labelIndex;
                    // Adds one second rather than resetting to 1, so the time overshot in this
                    // frame carries into the next label.
                    m_timer += 1;
                    Label.text = m_labels[m_labelIndex];

                    // The match is started or resumed the moment "GO!" appears; "GO!" then stays
                    // for one more second before the next branch disables the component and
                    // OnDisable hides the label.
                    if (m_labelIndex >= m_labels.Length - 1)
                    {
                        OnCountDownFinished();
                    }
                }
                else
                {
                    enabled = false;
                }
            }
            else if (m_timer > 0.5f && m_labelIndex < m_labels.Length - 1)
            {
                // During the first half-second of each number the label shrinks from large to
                // small: timer 1.0 gives scale 5 and 0.6 gives scale 1. Below 0.5 the else branch
                // sets the scale back to 1, and "GO!" always stays at scale 1.
                Label.transform.localScale = Vector3.one * ((m_timer - 0.5f) * 10);
            }
            else
            {
                Label.transform.localScale = new Vector3(1, 1, 1);
            }
        }

    }
}
