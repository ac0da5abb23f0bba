/*
 * A clickable language entry. SetupLanguage stores the key and shows the display name, a click
 * sends the key through a static signal that all instances share, and SelectButton sets the
 * Animator's Selected flag.
 */
using System;
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class LanguageButtonComponent : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// Static, so one listener hears every language button; the key passed with it tells which
        /// button was pressed.
        /// </summary>
        public static Signal<string>  OnLanguageButtonPressed = new Signal<String>();
        public string                 LanguageKey {get;set;}
        public Text                   LanguageNameLabel;

        private Animator  m_animatorCache;

        private Animator  m_animator
        {
            // Looks up the Animator on first use and reuses it after that.
            get { return m_animatorCache ?? ( m_animatorCache = GetComponent<Animator>() ); }
        }

        public void SetupLanguage( string p_languageKey, string p_languageName )
        {
            LanguageKey = p_languageKey;
            LanguageNameLabel.text = p_languageName;
        }

        public void SelectButton( bool p_select )
        {
            m_animator.SetBool( "Selected", p_select );
        }

        public void OnPointerClick( PointerEventData eventData )
        {
            OnLanguageButtonPressed.Dispatch( LanguageKey );
        }
    }
}
