/*
 * An animated gate that opens and closes through an animator bool and tells once-only listeners
 * when the animation reports it has finished. OpenGate and CloseGate set the Open bool and mark a
 * pending wait. Update checks the IsOpen and IsClosed bools each frame and dispatches the matching
 * signal once it is reached. Listeners are added with AddOnce, so each runs on the next dispatch
 * only and must be added again for later cycles.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class ClarenceHazardGate : MonoBehaviour
    {
        private Animator m_animator;

        private static int m_openGateBoolHash = Animator.StringToHash("Open");
        private static int m_isOpenBoolHash = Animator.StringToHash("IsOpen");
        private static int m_isClosedBoolHash = Animator.StringToHash("IsClosed");

        private Signal m_onOpen;
        private Signal m_onClose;

        private void Awake()
        {
            m_animator = GetComponent<Animator>();

            m_onOpen = new Signal();
            m_onClose = new Signal();
        }

        public void AddOpenListener(System.Action p_onOpen)
        {
            m_onOpen.AddOnce(p_onOpen);
        }

        public void AddCloseListener(System.Action p_onClose)
        {
            m_onClose.AddOnce(p_onClose);
        }

        public void OpenGate()
        {
            m_animator.SetBool(m_openGateBoolHash, true);
            // Checked in Update until the animator sets IsOpen.
            m_waitingOpen = true;
        }

        public void CloseGate()
        {
            m_animator.SetBool(m_openGateBoolHash, false);
            m_waitingClose = true;
        }

        private bool m_waitingOpen;
        private bool m_waitingClose;
        /// <summary>
        /// Open and close waits are checked independently, so both can finish in the same frame.
        /// </summary>
        private void Update()
        {
            // Nothing to wait for.
            if (!m_waitingOpen && !m_waitingClose)
                return;

            // Gate open after Update.
            if (m_waitingOpen && m_animator.GetBool(m_isOpenBoolHash))
            {
                m_waitingOpen = false;
                m_onOpen.Dispatch();
            }

            // Gate closed after Update.
            if (m_waitingClose && m_animator.GetBool(m_isClosedBoolHash))
            {
                m_waitingClose = false;
                m_onClose.Dispatch();
            }
        }
    }
} // End of namespace.
