/*
 * Forwards a pointer click on a card to the parent MinionPickComponent, then plays an open or
 * close sound.
 */
using Branevia.Sound;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
    public class MinionPickCardClickComponent : MonoBehaviour, IPointerClickHandler
    {
        private MinionPickComponent m_pickComponent;

        public string OpenCardSoundName = "sfx_ui_menu_click";
        public string CloseCardSoundName = "sfx_ui_menu_click_retract";

        private void Start()
        {
            // The parent lookup happens in Start, so a click before Start would find no component.
            m_pickComponent = GetComponentInParent<MinionPickComponent>();
        }
        
        private void PlayClickSound()
        {
            if (m_pickComponent.CardShowing)
                DoctorAudio.Play(OpenCardSoundName);
            else
                DoctorAudio.Play(CloseCardSoundName);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            m_pickComponent.CardClickedNotification();
            // The sound is chosen after the toggle, so CardShowing already reflects the new state
            // and opening plays OpenCardSoundName.
            PlayClickSound();
        }
    }
}
