/*
 * A utility curve is a record that pairs a driver record with a list of index/value keys. Keys are
 * re-sorted by Index on every add and remove, and again just before serialization. The curve's
 * dirty state includes each key's own flag. Reference queries follow the chain of drivers, using a
 * visited set so that a loop of curves ends.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

namespace Behave.Assets
{
    /// <summary>
    /// One point on a curve. Each setter ignores an unchanged value and otherwise marks the key
    /// dirty.
    /// </summary>
    [ProtoContract(Name="CurveKey")]
    internal class CurveKey : Asset
    {
        [ProtoMember(1, Name="Index")] internal float m_Index = 0.0f;
        [ProtoMember(2, Name="Value")] internal float m_Value = 0.0f;

        internal CurveKey()
        {
        }
        public CurveKey(float index, float value)
        {
            m_Index = index;
            m_Value = value;
        }
        /// <summary>
        /// Copies only the index and the value.
        /// </summary>
        public CurveKey(CurveKey original)
        {
            m_Index = original.Index;
            m_Value = original.Value;
        }
        public float Index { get { return m_Index; } set { if (value == m_Index) { return; } m_Index = value; IsDirty = true; } }
        public float Value { get { return m_Value; } set { if (value == m_Value) { return; } m_Value = value; IsDirty = true; } }

        public override string ToString()
        {
            return "Index = " + Index + ", Value = " + Value;
        }
    }

    [ProtoContract(Name="UtilityCurve")]
    internal class UtilityCurve : Record
    {
        [ProtoMember(1, Name="Driver", AsReference=true)]    internal Record m_Driver = null;
        [ProtoMember(2, Name="Keys", AsReference=true)]      internal List<CurveKey> m_Keys = new List<CurveKey>();

        internal UtilityCurve() { }
        public UtilityCurve(string name, Library library) : base(name, library) { }
        /// <summary>
        /// Each key is cloned, so editing the copy's keys leaves the original's keys untouched. Add
        /// re-sorts after each key it appends.
        /// </summary>
        public UtilityCurve(string name, UtilityCurve original, Library library) : base(name, original, library) 
        { 
            foreach (CurveKey key in original.Keys) 
            { 
                Add(new CurveKey(key));
            };
        }

        /// <summary>
        /// Sorting here keeps stored keys in ascending Index order even if an Index was edited
        /// after insertion, because the Index setter does not re-sort.
        /// </summary>
        [ProtoBeforeSerialization] internal void OnPreSerialization() { Sort(); }

        private void Sort()
        {
            // List.Sort is unstable, so keys with equal Index have no guaranteed order among
            // themselves.
            m_Keys.Sort(new System.Comparison<CurveKey>(delegate(CurveKey x, CurveKey y) { return x.Index.CompareTo(y.Index); }));
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<CurveKey> Keys { get { return m_Keys.AsReadOnly(); } }
        public Record Driver { get { return m_Driver; } set { if (value == m_Driver) { return; } m_Driver = value; IsDirty = true; } }
        private CurveKey m_SelectedKey = null;
        public CurveKey SelectedKey 
        { 
            get 
            { 
                return m_SelectedKey; 
            } 
            set 
            { 
                if (m_SelectedKey == value)
                {
                    return;
                }
                m_SelectedKey = value;
                IsDirty = true;
            }
        }
        /// <summary>
        /// The curve is valid as soon as a driver is set. Keys are not checked, so a curve with no
        /// keys is still valid.
        /// </summary>
        public override bool Valid { get { return (m_Driver != null); } }
        /// <summary>
        /// Dirty if the curve's own flag or any key's flag is set. Setting false clears every key
        /// as well, while setting true marks only the curve.
        /// </summary>
        public override bool IsDirty 
        { 
            get 
            {
                if (base.IsDirty)
                {
                    return true;
                }
                foreach (CurveKey key in m_Keys)
                {
                    if (key.IsDirty)
                    {
                        return true;
                    }
                }
                return false;
            }
            set 
            {
                base.IsDirty = value;
                if (value)
                {
                    return;
                }
                foreach (CurveKey key in m_Keys)
                {
                    key.IsDirty = false;
                }
            }
        }

        /// <summary>
        /// Re-sorts after appending, so Keys stays in Index order.
        /// </summary>
        public CurveKey Add(CurveKey key)
        {
            m_Keys.Add(key);
            Sort();
            IsDirty = true;
            return key;
        }
        /// <summary>
        /// Clears the selection even when the key is not in the list. In that case it returns false
        /// without marking the curve dirty.
        /// </summary>
        public bool Remove(CurveKey key)
        {
            if (m_SelectedKey == key)
            {
                m_SelectedKey = null;
            }
            if (!m_Keys.Contains(key))
            {
                return false;
            }
            m_Keys.Remove(key);
            Sort();
            IsDirty = true;
            return true;
        }

        /// <summary>
        /// Only the direct driver is checked and cleared, since keys hold no records.
        /// </summary>
        public override bool RemoveReferences(Record record)
        {
            if (m_Driver == record)
            {
                m_Driver = null;
                return true;
            }
            return false;
        }
        public override bool References(Record record)
        {
            return ReferencesVisited(record, new HashSet<Record>());
        }
        /// <summary>
        /// Walks down the driver links and returns true if any curve along the chain is driven by
        /// record. The visited set stops the walk at a curve already seen. For example, A driven by
        /// B, and B driven by A, gives false for an unrelated record instead of looping. A driver
        /// that is not a curve hands off to its own References.
        /// </summary>
        private bool ReferencesVisited(Record record, HashSet<Record> visited)
        {
            if ((m_Driver == null) || !visited.Add(this))
            {
                return false;
            }
            if (m_Driver == record)
            {
                return true;
            }
            UtilityCurve curve = m_Driver as UtilityCurve;
            return (curve != null) ? curve.ReferencesVisited(record, visited) : m_Driver.References(record);
        }
        /// <summary>
        /// Adds the driver and then recurses into it. A driver already in the set is skipped, which
        /// ends cycles and avoids repeat work on shared drivers.
        /// </summary>
        public override void CollectDependencies(HashSet<Record> dependencies)
        {
            if ((dependencies == null) || (m_Driver == null) || dependencies.Contains(m_Driver))
            {
                return;
            }
            dependencies.Add(m_Driver);
            m_Driver.CollectDependencies(dependencies);
        }
        /// <summary>
        /// Returns false without marking the curve dirty when there are already no keys.
        /// </summary>
        public bool Clear()
        {
            if (m_Keys.Count <= 0)
            {
                return false;
            }
            m_Keys.Clear();
            IsDirty = true;
            return true;
        }
    }
}
