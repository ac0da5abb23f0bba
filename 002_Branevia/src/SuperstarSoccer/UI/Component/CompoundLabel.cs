/*
 * Keeps a content Text and its outline Text showing the same string, optionally uppercased.
 * LocalizationKey, SetFormattedText and LocalizeAndFormat all feed the write-only Text setter.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
    [Serializable]
    public class CompoundLabel {
        public Text Content;
        public Text Outline;
        public bool ForceUpperCase;

        public void SetActive(bool p_active) {
            // Unlike the Text setter, this needs both labels assigned.
            Content.gameObject.SetActive(p_active);
            Outline.gameObject.SetActive(p_active);
        }

        public string Text {
			set {
                // A null value throws here when ForceUpperCase is set.
                string text = ForceUpperCase? value.ToUpper() : value;
				if (Content!=null) Content.text = text;
				if (Outline!=null) Outline.text = text;
			}
		}

        public string LocalizationKey {
            set {
                Text = TextLocalization.Get(value);
            }
        }

        public void SetFormattedText(string p_text, params object[] p_args) {
            Text = string.Format(p_text, p_args);
        }

        public void LocalizeAndFormat(string p_key, params object[] p_args) {
            Text = string.Format(TextLocalization.Get(p_key), p_args);
        }
    }
}
