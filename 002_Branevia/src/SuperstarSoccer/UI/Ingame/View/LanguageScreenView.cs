/*
 * Builds and drives the language picker. SetupScreen spawns one button per language key with its
 * display name, SelectLanguage marks the button whose key matches, and while the view is enabled,
 * clicks on any language button are relayed through OnLanguageButtonClicked.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.View
{
    public class LanguageScreenView : MonoBehaviour
    {
        public LanguageButtonComponent ButtonPrefab;
        public Transform LanguageListParent;

        public strange.extensions.signal.impl.Signal<string> OnLanguageButtonClicked = new strange.extensions.signal.impl.Signal<string>();

        private List<LanguageButtonComponent> m_spawnedButtons = new List<LanguageButtonComponent>();


        public void SetupScreen(List<string> p_languageKeys, string[] p_languageNames)
        {
            // Only the list is cleared. Each call adds a fresh set of buttons under
            // LanguageListParent.
            m_spawnedButtons.Clear();
            for(int i = 0; i < p_languageKeys.Count; i++)
            {
                LanguageButtonComponent newButton = Instantiate(ButtonPrefab);
                newButton.transform.SetParent(LanguageListParent, false);

                // p_languageNames is read at the same index as the key, so it needs at least as
                // many entries as p_languageKeys, or this throws.
                newButton.SetupLanguage(p_languageKeys[i], p_languageNames[i]);
                newButton.gameObject.SetActive(true);

                m_spawnedButtons.Add(newButton);
            }
        }

        public void SelectLanguage(string p_selectedLanguage)
        {
            for(int i = 0; i < m_spawnedButtons.Count; i++)
            {
                // The match is ordinal and case-insensitive, so "EN" selects the button with key
                // "en". With no match, every button is deselected.
                m_spawnedButtons[i].SelectButton(string.Equals(m_spawnedButtons[i].LanguageKey, p_selectedLanguage, StringComparison.OrdinalIgnoreCase));
            }
        }


        private void OnEnable()
        {
            // The button signal is static and shared by all language buttons, so one listener
            // covers every spawned button.
            LanguageButtonComponent.OnLanguageButtonPressed.AddListener(HandleLanguageButtonClicked);
        }

        private void OnDisable()
        {
            LanguageButtonComponent.OnLanguageButtonPressed.RemoveListener(HandleLanguageButtonClicked);
        }

        private void HandleLanguageButtonClicked(string p_languageKey)
        {
            OnLanguageButtonClicked.Dispatch(p_languageKey);
        }
    }
}
