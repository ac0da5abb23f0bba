/*
 * Counts pointer presses on this object and resets the count once more than TimeToTap seconds pass
 * without a press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class DebugMenuActivationComponent : MonoBehaviour, IPointerDownHandler
    {
        public int TapsToActivate = 8;
        public float TimeToTap = 2.0f;
        private int m_tapCount;
        private float m_timeSinceTap;
        public void OnPointerDown(PointerEventData eventData)
        {
            ++m_tapCount;
            // Each press restarts the idle timer, so taps must come less than TimeToTap seconds
            // apart to keep adding up.
            m_timeSinceTap = 0.0f;
        }
        private void Update()
        {
            m_timeSinceTap += Time.deltaTime;
            if (m_timeSinceTap > TimeToTap && m_tapCount > 0)
            {
                m_tapCount = 0;
            }
        }
    }
}
