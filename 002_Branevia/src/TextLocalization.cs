using System;
using System.Collections.Generic;

/// <summary>
/// Looks texts up by key in the selected language. Language names match case-insensitively;
/// a key missing from the selected language falls back to the first language, then to the key.
/// </summary>
public static class TextLocalization
{
    private static List<string> m_languages = new List<string>();
    private static List<Dictionary<string, string>> m_tables = new List<Dictionary<string, string>>();
    private static int m_selected = -1;
    private static event Action m_onLocalize;

    public static List<string> AvailableLanguages { get { return m_languages; } }

    public static string SelectedLanguage { get { return m_selected >= 0 ? m_languages[m_selected] : null; } }

    /// <summary>
    /// Replaces every table with the asset's; the first language is selected until
    /// SelectLanguage picks another.
    /// </summary>
    public static void Initialize(TextLocalizationFiles p_files)
    {
        m_languages.Clear();
        m_tables.Clear();
        foreach (TextLocalizationFiles.Language language in p_files.Languages)
        {
            Dictionary<string, string> table = new Dictionary<string, string>();
            foreach (TextLocalizationFiles.Entry entry in language.Entries)
            {
                table[entry.Key] = entry.Value;
            }
            m_languages.Add(language.Name);
            m_tables.Add(table);
        }
        m_selected = m_languages.Count > 0 ? 0 : -1;
    }

    /// <summary>
    /// Returns false, keeping the current language, when the language is not available.
    /// Listeners are told on every accepted call.
    /// </summary>
    public static bool SelectLanguage(string p_language)
    {
        int index = m_languages.FindIndex(l => string.Equals(l, p_language, StringComparison.OrdinalIgnoreCase));
        if (index < 0)
        {
            return false;
        }
        m_selected = index;
        if (m_onLocalize != null)
        {
            m_onLocalize();
        }
        return true;
    }

    public static string Get(string p_key)
    {
        string text;
        if (p_key == null)
        {
            return null;
        }
        if (m_selected >= 0 && m_tables[m_selected].TryGetValue(p_key, out text))
        {
            return text;
        }
        if (m_tables.Count > 0 && m_tables[0].TryGetValue(p_key, out text))
        {
            return text;
        }
        return p_key;
    }

    /// <summary>
    /// The key's text in every available language, in AvailableLanguages order.
    /// </summary>
    public static string[] GetAll(string p_key)
    {
        string[] texts = new string[m_tables.Count];
        for (int i = 0; i < m_tables.Count; i++)
        {
            if (!m_tables[i].TryGetValue(p_key, out texts[i]))
            {
                texts[i] = p_key;
            }
        }
        return texts;
    }

    public static void SubscribeLocalization(Action p_listener)
    {
        m_onLocalize -= p_listener;
        m_onLocalize += p_listener;
    }

    public static void UnsubscribeLocalization(Action p_listener)
    {
        m_onLocalize -= p_listener;
    }
}
