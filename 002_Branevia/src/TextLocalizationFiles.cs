using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The localisation asset: one table of key/value texts per language.
/// </summary>
public class TextLocalizationFiles : ScriptableObject
{
    [System.Serializable]
    public class Entry
    {
        public string Key;
        public string Value;
    }

    [System.Serializable]
    public class Language
    {
        public string Name;
        public List<Entry> Entries = new List<Entry>();
    }

    public List<Language> Languages = new List<Language>();
}
