/*
 * Maps each reference to an integer id for its string, so references with equal strings share one
 * entry. UpdateReference finds or creates that id. RemoveRange drops references but keeps their
 * strings until Cleanup deletes every string that no reference still uses.
 */
namespace Behave.Assets
{
    using System.Collections.Generic;

    internal class StringReferenceCache<T> where T : class
    {
        private Dictionary<int, string> m_Strings = new Dictionary<int, string>();
        private Dictionary<T, int> m_References = new Dictionary<T, int>();
        private int m_LastID = -1;

        public StringReferenceCache() { }

        public ICollection<string> Strings { get { return m_Strings.Values; } }
        public ICollection<T> References { get { return m_References.Keys; } }

        private string GetString(int id) { return m_Strings.ContainsKey(id) ? m_Strings[id] : null; }
        /// <summary>
        /// Linear search by value. When create is false a miss returns -1. Ids only grow, and
        /// neither Clear nor Cleanup reuses them; the first string gets 0 because m_LastID starts
        /// at -1.
        /// </summary>
        private int GetID(string value, bool create = false)
        {
            if (m_Strings.ContainsValue(value))
                foreach (KeyValuePair<int, string> entry in m_Strings)
                    if (entry.Value == value)
                        return entry.Key;

            if (create)
            {
                m_Strings[++m_LastID] = value;
                return m_LastID;
            }
            return -1;
        }

        public void UpdateReference(T reference, string value)
        {
            m_References[reference] = GetID(value, true);
        }

        public void Clear()
        {
            m_Strings.Clear();
            m_References.Clear();
        }

        public void RemoveRange(IEnumerable<T> targets)
        {
            // Copying targets into a list first lets a caller pass References itself without
            // changing the dictionary while it is being enumerated.
            List<T> list = new List<T>(targets);
            foreach (var track in list)
                m_References.Remove(track);
        }

        public void Cleanup()
        {
            // get an impromptu collection of all nonreferenced entries and then remove them
            List<int> nonreferenced = new List<int>();
            // Each string is checked against every reference, so cost grows with strings times
            // references.
            foreach (var str in m_Strings)
                if (!m_References.ContainsValue(str.Key))
                    nonreferenced.Add(str.Key);

            foreach (var str in nonreferenced)
                m_Strings.Remove(str);
        }
    }
}
