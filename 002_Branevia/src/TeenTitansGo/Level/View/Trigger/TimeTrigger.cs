/*
 * Fires the trigger's actions after a start delay. After that it fires again every m_time seconds
 * if recurrent; otherwise it fires once and destroys its own GameObject.
 */
using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Trigger
{
    public class TimeTrigger : Trigger
    {
        [SerializeField]
        private float m_time;
        [SerializeField]
        private float m_startDelay;
        [SerializeField]
        private bool m_recurrent;

        private float m_nextTick;

        private void OnEnable()
        {
            m_nextTick = 0f;
        }

        private void Start()
        {
            // The counter fires on reaching m_time, so starting it at m_time minus the delay makes
            // the first fire come after m_startDelay. With a delay of 2 and a time of 5, it starts
            // at 3.
            m_nextTick = -m_startDelay + m_time;
        }

        private void Update()
        {
            if (m_nextTick >= m_time)
            {
                Activate();

                if (m_recurrent)
                {
                    m_nextTick = 0f;
                }
                else
                {
                    Destroy(this.gameObject);
                }
            }

            m_nextTick += Time.deltaTime;
        }
    }
}
