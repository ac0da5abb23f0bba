/*
 * A tree asset is a named list of components, registered with a Library when it is built, plus a
 * base connection, a frequency and a comment. Each component holds a back-pointer to its tree.
 * Pack, Unpack and the protobuf hooks clear or reassign that pointer, so serialization never
 * follows it back to the tree. Dirty checks, validity checks and reference replacement only ask
 * top-level components, meaning those with no Input or whose Input has no From. Selection and
 * active state are held only in memory and are not serialized.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace Behave.Assets
{
    // A tree is a hierarchy of components which are used for implementing behaviours
    [ProtoContract(Name="Tree")]
    internal class Tree : Asset
    {
        /// <summary>
        /// Parameterless constructor used by protobuf when reading stored data. Fields keep their
        /// initialisers until the data is applied.
        /// </summary>
        internal Tree() { }
        /// <summary>
        /// Registers the tree with the library at once, so it is already in Library.Trees when
        /// construction ends.
        /// </summary>
        public Tree(string name, Library library)
        {
            m_Name = name;
            m_Library = library;
            library.Add(this);
            m_Frequency = 1.0f;
        }
        public Tree(string name, Tree original, Library library)
        {
            // The duplicate check runs before library.Add(this), so it compares against the other
            // trees only. If the library already holds the original's name, the copy gets
            // GetUniqueTreeName's result instead.
            m_Name = (library.Trees.Any(t => t.Name == original.Name)) ? library.GetUniqueTreeName(original.Name) : original.Name;
            m_Library = library;
            library.Add(this);

            // Copy all components
            if (original.BaseConnection != null && original.BaseConnection.To != null)
            {
                // The base connection is rebuilt as a new Connection with a null From, pointing at
                // a copy of the original's target, and that copy is owned by this tree.
                m_BaseConnection = new Connection(null, Component.Copy(original.BaseConnection.To, this));
            }
            foreach (Component component in original.Components)
            {
                // copy only the top-level components (connected via base connection)
                if (component.Input == null)
                {
                    Component.Copy(component, this);
                }
            }
            // Copy parameters
            m_Frequency = original.Frequency;
            m_Comment = original.Comment;
        }
        /// <summary>
        /// Pack clears each back-pointer after packing that component. Unpack restores the pointer
        /// before unpacking, so a component can reach its tree while it unpacks.
        /// </summary>
        internal void Pack() { foreach (Component component in m_Components) { component.Pack(); component.m_Tree = null; } }
        internal void Unpack() { foreach (Component component in m_Components) { component.m_Tree = this; component.Unpack(); } }
        [ProtoAfterDeserialization] internal void OnDeserialized() { foreach (Component component in m_Components) { component.m_Tree = this; } }
        /// <summary>
        /// The back-pointer is nulled before protobuf writes the tree and restored afterwards
        /// through OnDeserialized. The same method restores it after reading, so the tree reference
        /// is never written through a component.
        /// </summary>
        [ProtoBeforeSerialization] internal void OnPreSerialization() { foreach (Component component in m_Components) { component.m_Tree = null; } }
        [ProtoAfterSerialization] internal void OnPostSerialisation() { OnDeserialized(); }
        /// <summary>
        /// True if the tree's own flag is set or any top-level component is dirty. A component that
        /// has an Input with a From is skipped.
        /// </summary>
        public override bool IsDirty
        {
            get 
            {
                if (base.IsDirty)
                {
                    return true;
                }
                else
                {
                    foreach (Component component in m_Components)
                    {
                        // Dirty check only for top-level components (connected via base connection)
                        if ((component.Input != null) && (component.Input.From != null))
                        {
                            continue;
                        }
                        else if (component.IsDirty)
                        {
                            return true;
                        }
                    }
                    return false;
                }
            }
            // Setting false also clears the flags of top-level components. Setting true marks only
            // the tree itself.
            set 
            {
                if (!value)
                {
                    foreach (Component component in m_Components)
                    {
                        // Clear dirty flags for top-level components (connected via base connection)
                        if ((component.Input != null) && (component.Input.From != null))
                        {
                            continue;
                        }
                        else
                        {
                            component.IsDirty = false;
                        }
                    }
                }
                base.IsDirty = value;
            }
        }

        public Library Library { get { return m_Library; } }
        /// <summary>
        /// The rename is ignored if the name is unchanged or if any tree in the library already has
        /// it. Otherwise the value is passed through Library.CleanPathName and stored. The
        /// duplicate check uses the value as given, before it is cleaned.
        /// </summary>
        public string Name { get { return m_Name; } set { if (m_Name == value || m_Library.Trees.Any(t => t.Name == value)) { return; } m_Name = Library.CleanPathName(value); IsDirty = true; } }
        /// <summary>
        /// A read-only view over the live list. Use Add and Remove to change its contents.
        /// </summary>
        public System.Collections.ObjectModel.ReadOnlyCollection<Component> Components { get { return m_Components.AsReadOnly(); } }
        public Connection BaseConnection { get { return m_BaseConnection; } set { if (m_BaseConnection == value) { return; } m_BaseConnection = value; IsDirty = true; } }
        public float Frequency { 
            get { 
                return m_Frequency; 
            } 
            set {
                if (m_Frequency == value) 
                { 
                    return; 
                } 
                m_Frequency = value;
                IsDirty = true; 
            } 
        }
        public string Comment { 
            get { 
                return m_Comment; 
            } 
            set {
                if (m_Comment == value) 
                { 
                    return; 
                } 
                m_Comment = value;
                IsDirty = true; 
            } 
        }
        /// <summary>
        /// A change of selection marks the tree dirty and, when a library is set, calls
        /// UpdateStrings on it for this tree.
        /// </summary>
        public Component SelectedComponent
        {
            get
            {
                return m_SelectedComponent;
            }
            set
            {
                if (m_SelectedComponent == value)
                {
                    return;
                }
                m_SelectedComponent = value;
                IsDirty = true;
                if (m_Library != null)
                {
                    m_Library.UpdateStrings(this);
                }
            }
        }
        public Component ActiveComponent
        {
            get
            {
                return m_ActiveComponent;
            }
            set
            {
                if (m_ActiveComponent == value)
                {
                    return;
                }
                m_ActiveComponent = value;
                IsDirty = true;
            }
        }
        public Parameter SelectedParameter
        {
            get
            {
                return m_SelectedParameter;
            }
            set
            {
                if (m_SelectedParameter == value)
                {
                    return;
                }
                m_SelectedParameter = value;
                IsDirty = true;
            }
        }
        /// <summary>
        /// Builds a new list on each call, taking every component's parameters in component order.
        /// </summary>
        public List<Parameter> Parameters
        {
            get
            {
                List<Parameter> parameters = new List<Parameter>();
                foreach(Component component in m_Components) {
                    parameters.AddRange(component.Parameters);
                }
                return parameters;
            }
        }
        /// <summary>
        /// The ID is computed by the library's TreeID, so m_Library must be set.
        /// </summary>
        public int ID { get { return m_Library.TreeID(this); } }
        /// <summary>
        /// An empty component list counts as valid.
        /// </summary>
        public bool Valid 
        { 
            get 
            {
                foreach (Component component in Components)
                {
                    // Validity check only for top level components (i.e. those connected via a base connection)
                    if ((component.Input != null) && (component.Input.From != null))
                    {
                        continue;
                    }
                    else if (!component.Valid)
                    {
                        return false; 
                    }
                }
                return true;
            } 
        }
        public string UniqueParameterName
        {
            get { return GetUniqueParameterName(kParameterNamePrefix); }
        }
        /// <summary>
        /// Tries prefix1, prefix2 and so on until no parameter in this tree has that name. For
        /// example, with NewParameter1 and NewParameter2 taken, it returns NewParameter3. Only this
        /// tree's parameters are checked.
        /// </summary>
        public string GetUniqueParameterName(string prefix)
        {
            int id = 1;
            List<Parameter> allParameters = Parameters;
            while (allParameters.Any(parameter => (parameter.Name == prefix + id)))
            {
                ++id;
            }
            return prefix + id;
        }
        /// <summary>
        /// Scans every tree in the library, this one included, for Reference components whose
        /// Target is this tree, and has each of them re-evaluate its parameters.
        /// </summary>
        public void EvaluateParameters() {
            foreach (Tree tree in Library.Trees) {
                foreach (Component component in tree.Components) {
                    Reference reference = component as Reference;
                    if ((reference != null) && (reference.Target == this)) {
                        reference.EvaluateParameters();
                    }
                }
            }
        }
        /// <summary>
        /// Adding a component that is already present returns it without marking the tree dirty.
        /// </summary>
        public Component Add(Component component)
        {
            if (m_Components.Contains(component))
            {
                return component;
            }
            m_Components.Add(component);
            IsDirty = true;
            return component;
        }

        /// <summary>
        /// Clears the selected and active pointers if they pointed at the removed component. If the
        /// component had parameters, it calls EvaluateParameters on component.Tree so that
        /// references re-read them. Returns false, with no change, if the component is not in the
        /// tree.
        /// </summary>
        public bool Remove(Component component)
        {
            if (!m_Components.Contains(component)) { return false; }
            m_Components.Remove(component);
            if (m_SelectedComponent == component)
            {
                m_SelectedComponent = null;
            }
            if (m_ActiveComponent == component)
            {
                m_ActiveComponent = null;
            }
            if (component.Parameters.Count > 0) {
                component.Tree.EvaluateParameters();
            }
            IsDirty = true;
            return true;
        }

        /// <summary>
        /// The call is placed before the ||, so every top-level component is asked even after one
        /// has returned true. Returns false at once for a null original.
        /// </summary>
        public bool ReplaceReferences(Asset original, Asset replacement)
        {
            if (original == null) { return false; }
            bool anyReplaced = false;
            foreach (Component component in Components)
            {
                // Replace only for top-level components (connected via a base connection)
                if ((component.Input != null) && (component.Input.From != null))
                {
                    continue;
                }
                anyReplaced = component.ReplaceReferences(original, replacement) || anyReplaced;
            }
            return anyReplaced;
        }

        /// <summary>
        /// Returns -1 for a component that is not in this tree.
        /// </summary>
        public int ComponentID(Component component)
        {
            return m_Components.IndexOf(component);
        }

        /// <summary>
        /// Orders trees by name using string.CompareTo. Throws for null or for any object that is
        /// not a Tree.
        /// </summary>
        public int CompareTo(object other)
        {
            Tree o = other as Tree;
            if (o == null) { throw new System.ArgumentException("Cannot compare to null or non-tree object");}
            return m_Name.CompareTo(o.m_Name);
        }
        public override string ToString()
        {
            return m_Name;
        }
        
        // Constant data
        private const string kParameterNamePrefix = "NewParameter";
        
        // Serialised data
        [ProtoMember(1, Name="Library", AsReference=true)]           internal Library m_Library = null;
        /// <summary>
        /// The protobuf member numbers 1 to 6 are the keys in stored data. Changing them makes
        /// existing data unreadable.
        /// </summary>
        [ProtoMember(2, Name="Name")]                                internal string m_Name = "NewTree";
        [ProtoMember(3, Name="Components", AsReference=true)]        internal List<Component> m_Components = new List<Component>();
        [ProtoMember(4, Name="BaseConnection", AsReference=true)]    internal Connection m_BaseConnection = null;
        [ProtoMember(5, Name="Frequency")]                           internal float m_Frequency = 1.0f;
        [ProtoMember(6, Name="Comment")]                             internal string m_Comment = string.Empty;

        // Unserialised data
        private Component m_SelectedComponent = null;
        private Component m_ActiveComponent = null;
        private Parameter m_SelectedParameter = null;
    }
}
