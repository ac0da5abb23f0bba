/*
 * A main-menu button that takes its caption, icon and click sound from the AllButtons entry whose
 * Type matches the requested ButtonType. The parent Button's interactable flag also marks whether
 * the button is shown: Awake clears it, a successful Show sets it, and Hide clears it again. Show
 * refuses while the button is interactable and Hide does nothing while it is not, so the two calls
 * must alternate. A click plays the entry's sound, or the default one, and then dispatches this
 * button, the stored area and the entry's type through OnClick.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia
{
    using Sound;

    namespace SuperstarSoccer.UI.MainMenu
    {
        internal class MainMenuButton : MonoBehaviour
        {
            [Header("Default Information")]
            public string DefaultClickSoundName = "sfx_ui_menu_click";

            [Header("Object references")]
            public Animator Animator;
            public Image Icon;
            public CompoundLabel CaptionLabel = new CompoundLabel();

            private ButtonArea m_activeArea;
            private ButtonInfoData m_activeData;
            private bool m_active;

            private Button m_button;

            [Header("Button definitions")]
            public List<ButtonInfoData> AllButtons = new List<ButtonInfoData>();

            public Signal<MainMenuButton, ButtonArea, ButtonType> OnClick = new Signal<MainMenuButton, ButtonArea, ButtonType>();

            [System.Serializable]
            public class ButtonInfoData
            {
                public string CaptionKey;
                public ButtonType Type;
                public Sprite IconSprite;
                public GameObject IconObject;
                public string ClickSoundName = string.Empty;
            }

            private void Awake()
            {
                m_button = GetComponentInParent<Button>();
                // Starting non-interactable lets the first Show pass its guard.
                m_button.interactable = false;
            }

            public bool Show(ButtonArea p_area, ButtonType p_type)
            {
                // Activate also sets interactable, so calling Activate without a Show makes the
                // next Show return false.
                if (m_button.interactable) return false;

                ButtonInfoData data = null;

                // Every IconObject is switched off before the match is known, so a failed Show
                // still leaves all custom icons hidden.
                for (int i = 0; i < AllButtons.Count; i++)
                {
                    if (AllButtons[i].IconObject != null)
                    {
                        AllButtons[i].IconObject.SetActive(false);
                    }

                    if (AllButtons[i].Type == p_type)
                    {
                        data = AllButtons[i];
                    }
                }

                if (data != null)
                {
                    CaptionLabel.LocalizationKey = data.CaptionKey;

                    // An entry with an IconObject uses that object in place of the shared Icon
                    // image, and the image is hidden.
                    if (data.IconObject == null)
                    {
                        Icon.gameObject.SetActive(true);
                        Icon.sprite = data.IconSprite;
                    }
                    else
                    {
                        Icon.gameObject.SetActive(false);
                        data.IconObject.SetActive(true);
                    }

                    m_activeArea = p_area;
                    m_activeData = data;

                    Animator.SetTrigger("ShowButton");
                    m_button.interactable = true;

                    return true;
                }

                return false;
            }

            public void Deactivate()
            {
                m_button.interactable = false;
            }

            public void Activate()
            {
                m_button.interactable = true;
            }

            public void Hide()
            {
                // Hide is a no-op while non-interactable, so calling it after Deactivate skips the
                // "Out" animation.
                if (!m_button.interactable) return;

                Deactivate();

                Animator.SetTrigger("Out");
            }

            public void HandleClick()
            {
                PlayButtonSound();
                OnClick.Dispatch(this, m_activeArea, m_activeData.Type);
            }

            private void PlayButtonSound()
            {
                // An empty ClickSoundName on the entry means the default sound is used.
                if (string.IsNullOrEmpty(m_activeData.ClickSoundName))
                {
                    DoctorAudio.Play(DefaultClickSoundName);
                }
                else
                {
                    DoctorAudio.Play(m_activeData.ClickSoundName);
                }
            }
        }
    }
}
