/*
 * A button that dispatches OnButtonPress once per press. It fires on click, or on the first drag
 * event when SendSignalOnDrag is set. Pointer-down resets two flags, and any click that follows a
 * drag-triggered dispatch is ignored, so one press cannot fire twice.
 */
using strange.extensions.signal.impl;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class SignalButtonComponent : UnityEngine.MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerDownHandler
    {
        public Signal OnButtonPress = new Signal();
        public bool SendSignalOnDrag;
        /// <summary>
        /// Cleared after the first drag dispatch, so later drag events in the same press do
        /// nothing.
        /// </summary>
        private bool m_firstDrag;
        /// <summary>
        /// Marks that this press has already dispatched through a drag, which makes the following
        /// click a no-op.
        /// </summary>
        private bool m_sentSignalOnDrag;

        public void OnPointerClick(PointerEventData eventData)
        {
            // With SendSignalOnDrag off, this flag stays false, so the click always dispatches.
            if (!m_sentSignalOnDrag)
            {
                OnButtonPress.Dispatch();
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (m_firstDrag && SendSignalOnDrag)
            {
                m_firstDrag = false;
                m_sentSignalOnDrag = true;
                OnButtonPress.Dispatch();
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // Every new press re-arms the drag dispatch and clears the suppression left by the
            // previous press.
            m_firstDrag = true;
            m_sentSignalOnDrag = false;
        }
    }
}
