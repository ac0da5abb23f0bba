/*
 * Plays a named sound through DoctorAudio when the pointer enters or clicks this selectable, and
 * skips both while a Button on the same object is not interactable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Branevia.Sound;

namespace Branevia.SuperstarSoccer.Sound
{
    [RequireComponent(typeof(Selectable))]
    public class ButtonSounds : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler
    {
        public string HoverSound = string.Empty;
        public string ClickSound = string.Empty;

        /// <summary>
        /// The Button is looked up again on every event, so an object with no Button, such as
        /// another kind of Selectable, always counts as playable.
        /// </summary>
        private bool m_playable { get { Button button = GetComponent<Button>(); return button == null || button.interactable; } }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (m_playable)
            {
                DoctorAudio.Play(HoverSound);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (m_playable)
            {
                DoctorAudio.Play(ClickSound);
            }
        }
    }
}
