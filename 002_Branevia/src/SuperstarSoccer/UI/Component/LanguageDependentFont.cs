/*
 * Swaps a Text's font, size, vertical position and upper-casing to suit the selected language,
 * restoring captured originals first on each refresh. A root instance's Start adds a copy of the
 * component to every Text lacking one, disabled ones included, and shares its table with each.
 * Every instance refreshes when enabled, on localization changes and when RefreshNow is ticked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
    public class LanguageDependentFont : MonoBehaviour
    {
		public bool IsRootComponent;
		[Header("Testing")]
		public bool RefreshNow;

        [System.Serializable]
        public class FontEntry
        {
            public List<Font> OriginalFonts;
            public Font ReplacementFont;
			public bool ForceUpperCase;
			public float SizeFactor;
			public float yOffsetFactor;
		}

        [System.Serializable]
        public class LanguageEntry
        {
            public List<string> LanguageNames;
			public List<FontEntry> FontReplacements;
        }

		public List<LanguageEntry> LanguageFontReplacements = new List<LanguageEntry>();

		private Font m_originalFont;
		private bool m_originalForceUpper;
		private int m_originalSize;
		private int m_originalMaxSize;
		private Vector3 m_originalPosition;

		private void Start()
		{
			if(IsRootComponent)
			{
				
				var textsList = new List<Text>();
				Branevia.Utilities.GameObjectTools.FindObjectsOfTypeIncludeDisabled(textsList);
				foreach(var text in textsList)
				{
					if(text.GetComponent<LanguageDependentFont>() != null)
						continue;
					
					var instance = text.gameObject.AddComponent<LanguageDependentFont>();
					// This assigns the same list reference, so every added instance reads the
					// root's table.
					instance.LanguageFontReplacements = LanguageFontReplacements;
					// AddComponent on an active object already ran OnEnable with the empty default
					// table, so this call applies the shared one.
					instance.Refresh();
				}
			}
		}

		void OnEnable()
		{
			TextLocalization.SubscribeLocalization(Refresh);
			Refresh();
		}

		void OnDisable()
		{
			TextLocalization.UnsubscribeLocalization(Refresh);
		}		

		void Update()
		{
			if(RefreshNow)
			{
				RefreshNow = false;
				Refresh();
			}
		}

		public void Refresh()
		{
			var text = GetComponent<Text>();
			var textLocalize = GetComponent<TextLocalize>();
			if(text != null)
			{
				// Originals are captured only while m_originalFont is null, so replacements never
				// stack. For example, SizeFactor 0.8 on size 30 gives 24 every time rather than
				// shrinking again.
				if(m_originalFont == null)
				{
					m_originalFont = text.font;
					m_originalSize = text.fontSize;
					m_originalMaxSize = text.resizeTextMaxSize;
					m_originalPosition = transform.localPosition;
					
					if(textLocalize != null)
						m_originalForceUpper = textLocalize.ForceUpperCase;
				}
				
				var textFoundForCurrentLanguage = false;
				// Resetting before the search lets a language with no matching entry keep the
				// original look.
				text.font = m_originalFont;
				text.fontSize = m_originalSize;
				transform.localPosition = m_originalPosition;
				if(textLocalize != null)
					textLocalize.ForceUpperCase = m_originalForceUpper;
				for(var languageEntryIndex = 0; languageEntryIndex < LanguageFontReplacements.Count; languageEntryIndex++)
				{
					var languageEntry = LanguageFontReplacements[languageEntryIndex];
					// The first entry listing the selected language wins, and later entries are
					// skipped.
					if(languageEntry.LanguageNames.Contains(TextLocalization.SelectedLanguage))
					{
						textFoundForCurrentLanguage = true;
						for(var replacementEntryIndex = 0; replacementEntryIndex < languageEntry.FontReplacements.Count; replacementEntryIndex++)
						{
							var replacementEntry = languageEntry.FontReplacements[replacementEntryIndex];
							
							if(replacementEntry.OriginalFonts.Contains(m_originalFont))
							{
								text.font = replacementEntry.ReplacementFont;
								
								// A SizeFactor of zero keeps the original size instead of making
								// it 0.
								if(replacementEntry.SizeFactor != 0)
								{
									text.fontSize = Mathf.RoundToInt(m_originalSize* replacementEntry.SizeFactor);
								}	

								// The offset scales with the original size: a yOffsetFactor of 0.1
								// at size 30 raises the text 3 units.
								transform.localPosition = m_originalPosition + replacementEntry.yOffsetFactor*m_originalSize*Vector3.up;
								
								if(replacementEntry.ForceUpperCase)
								{
									// Without a TextLocalize, the current string is upper-cased in
									// place; with one, the flag is handed to it.
									if(textLocalize == null)
										text.text = text.text.ToUpperInvariant();
									else
										textLocalize.ForceUpperCase = true;
								}
								
								break;
							}
						}
							
						break;
					}

					//No replacement found, use the default font
					if(!textFoundForCurrentLanguage)
					{
						text.font = m_originalFont;
						if(textLocalize != null)
							textLocalize.ForceUpperCase = m_originalForceUpper;
					}
				}
			}
		}
	}
}
