/*
 * Translates Unity's SystemLanguage into the game's own language name by a linear search of a
 * fixed table. Any language the table lacks falls back to its first entry.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Model
{
    public static class LanguageMapper
    {
        /// <summary>
        /// One row of the table: a device language and the game language string it selects.
        /// </summary>
        private struct SystemToGameLanguage
        {
            public SystemLanguage SystemLanguage;
            public string GameLanguage;
        }

        /// <summary>
        /// Returns the GameLanguage of the first row whose SystemLanguage matches, so a repeated
        /// language would never reach its later row. An unlisted language such as German gets row
        /// 0, the English entry.
        /// </summary>
        public static string GetGameLanguage(SystemLanguage p_systemLanguage)
        {
            for (int count = 0; count < m_conversionTable.Length; ++count)
            {
                if (m_conversionTable[count].SystemLanguage == p_systemLanguage)
                {
                    return m_conversionTable[count].GameLanguage;
                }
            }

            return m_conversionTable[0].GameLanguage;
        }


        /// <summary>
        /// Row order matters because index 0 is the fallback for unmatched languages; moving
        /// another entry to the front changes the default.
        /// </summary>
        private static readonly SystemToGameLanguage[] m_conversionTable =
        {
            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.English,
                GameLanguage = "ENGLISH"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Portuguese,
                GameLanguage = "BRAZILIAN PORTUGUESE"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.French,
                GameLanguage = "FRENCH"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Italian,
                GameLanguage = "ITALIAN"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Russian,
                GameLanguage = "RUSSIAN"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Turkish,
                GameLanguage = "TURKISH"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Spanish,
                GameLanguage = "LATIN AMERICAN SPANISH"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Korean,
                GameLanguage = "KOREAN"
            },

            new SystemToGameLanguage()
            {
                SystemLanguage = SystemLanguage.Japanese,
                GameLanguage = "JAPANESE"
            },
        };
    }
}
