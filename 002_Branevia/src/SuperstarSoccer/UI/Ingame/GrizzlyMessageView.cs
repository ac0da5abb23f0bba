/*
 * Static queue of timed text messages shown through an animator. AddMessage queues text and raises
 * the HasMessage flag. UpdateMessage dequeues the next entry into the label and sets its playback
 * speed. HidingMessage clears the current text. IsVisible and IsShowing report from the queue and
 * the current text, and the instance is registered in Awake.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    public class GrizzlyMessageView : MonoBehaviourWithAnimator
    {
        private struct MessageInfo
        {
            public string Message;
            public float Duration;
        }

        public Text Label;

        private static GrizzlyMessageView m_instance = null;

        private string m_currentMessage;
        private Queue<MessageInfo> m_messageQueue = new Queue<MessageInfo>();

        public static bool IsVisible
        {
            get { return m_instance.m_messageQueue.Count > 0 || m_instance.m_currentMessage != null; }
        }

        public static void AddMessage(string p_message, float p_duration)
        {
            if (m_instance == null)
                return;

            var message = new MessageInfo
            {
                Message = p_message,
                Duration = Mathf.Max(0.1f, p_duration)
            };

            m_instance.m_messageQueue.Enqueue(message);
            m_instance._animator.SetBool("HasMessage", true);
            m_instance._animator.SetBool("CloseMessage", false);
        }

        public static void CloseMessage()
        {
            if (m_instance == null)
                return;

            m_instance._animator.SetTrigger("CloseMessage");
        }

        public void SkipMessage()
        {
            CloseMessage();
        }

        public static bool IsShowing(string p_message)
        {
            if (m_instance == null)
                return false;

            // The comparison ignores case. Two nulls compare equal, so IsShowing(null) is true
            // while no message is current.
            return string.Equals(p_message, m_instance.m_currentMessage, System.StringComparison.InvariantCultureIgnoreCase);
        }

        protected override void Awake()
        {
            base.Awake();
            m_instance = this;
        }

        private void UpdateMessage()
        {
            // Dequeue throws on an empty queue, so this must only run while a message is pending.
            var message = m_messageQueue.Dequeue();

            m_currentMessage = message.Message;
            Label.text = message.Message;
            _animator.SetBool("HasMessage", m_messageQueue.Count > 0);
            // The animator speed is the inverse of the duration: a 2 s message plays at 0.5 speed,
            // and a 0.1 s message plays at 10.
            _animator.SetFloat("MessageSpeed", 1f / message.Duration);
        }

        private void HidingMessage()
        {
            m_currentMessage = null;
        }
    }
}
