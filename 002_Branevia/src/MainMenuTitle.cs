/*
 * A title whose text is set through a localization key and whose visibility is driven by the
 * Animator bool "ShowTitle".
 */
using System;
using Branevia.SuperstarSoccer.UI.Component;
using UnityEngine;

namespace Branevia
{
    namespace SuperstarSoccer.UI.MainMenu
    {
        internal class MainMenuTitle : MonoBehaviour
        {
            [Header("Object references")]
            public CompoundLabel Label;

            /// <summary>
            /// Write-only, and forwards straight to Label, so Label must be assigned first.
            /// </summary>
            public string LocalizationKey { set { Label.LocalizationKey = value; } }
            
            private Animator m_animator;

            private void Awake()
            {
                m_animator = GetComponent<Animator>();
            }

            public void Show()
            {
                m_animator.SetBool("ShowTitle", true);
            }

            public void Hide()
            {
                m_animator.SetBool("ShowTitle", false);
            }
        }
    }
}
