namespace Behave.Assets
{
    using ProtoBuf;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Kept for loading older data. Its contract name and member numbers must stay as they are so
    /// stored trees still deserialize.
    /// </summary>
    [ProtoContract(Name = @"Decorator"), Deprecated]
    internal class Decorator : OutputComponent
    {
        internal Decorator() { }
        public Decorator(Tree tree) : base(tree) { }
        public Decorator(Decorator original, Tree tree) : base(original, tree)
        {
            m_Name = original.m_Name;
            m_StringParameter = original.m_StringParameter;
            m_FloatParameter = original.m_FloatParameter;
        }

        [ProtoMember(1, Name = @"Name")]
        internal string m_Name = "NewDecorator";
        public string Name
        {
            get { return m_Name; }
            set { if (m_Name != value) { IsDirty = true; m_Name = value; } }
        }

        [ProtoMember(2, Name = @"StringParameter")]
        internal string m_StringParameter = string.Empty;
        public string StringParameter
        {
            get { return m_StringParameter; }
            set { if (m_StringParameter != value) { IsDirty = true; m_StringParameter = value; } }
        }

        [ProtoMember(3, Name = @"FloatParameter")]
        internal float m_FloatParameter = 0f;
        public float FloatParameter
        {
            get { return m_FloatParameter; }
            set { if (m_FloatParameter != value) { IsDirty = true; m_FloatParameter = value; } }
        }

        public override string Description { get { return @"When Decorators are ticked, their tick method or property get will be called on the IAgent given in the Tick call to the tree. If none is defined, the default Tick method defined in IAgent is used and if a forward is set up then that is used instead. The Decorator id and its parameters will be given in this call (if applicable) and if this is the first call to the Decorator (and not a return call through a Running state), the init boolean will be set to true (if applicable) - otherwise false.

If TickDecorator returns Success, the child of the Decorator will be ticked and the result of that tick will be returned by the Decorator.

If TickDecorator returns Failure, the child of the Decorator will not be ticked and the Decorator will return Success (task completed).

If TickDecorator returns Running, the child will be ticked and regardless of the result of this tick, the Decorator will return Running.

The name of the Decorator can be resolved by casting the id from Tree.ActiveID to BL(YourLibraryName).Decorators."; }
        }

        public override Connection AddOutput(Connection connection)
        {
            // Same single-output rule as DecoratorComponent: only the first connection is added
            // and selected.
            if (Output.Count == 0)
            {
                SelectedOutput = connection;
                return base.AddOutput(connection);
            }
            else return null;
        }
    }

    /// <summary>
    /// The ProtoInclude tags 101 and 102 identify subtypes in stored data and must not be
    /// renumbered or reused.
    /// </summary>
    [ProtoContract(Name = @"DecoratorComponent")]
    [ProtoInclude(101, typeof(Interrupter))]
    [ProtoInclude(102, typeof(Repeater))]
    internal abstract class DecoratorComponent : OutputComponent
    {
        internal DecoratorComponent() { }
        public DecoratorComponent(Tree tree) : base(tree) { }
        public DecoratorComponent(DecoratorComponent original, Tree tree) : base(original, tree)
        {
            // The Connection constructor is expected to attach itself, which is why the result is
            // not stored. The control target is copied into the new tree rather than shared with
            // the original.
            if (original.m_Control != null)
                new Connection(this, Copy(original.m_Control.To, tree), true);
        }

        public override bool IsDirty
        {
            // The component counts as dirty when its control connection is, so edits on that
            // connection still mark the node for saving.
            get { return base.IsDirty || (m_Control != null && m_Control.IsDirty); }
            // Only clearing is passed on to the control connection. Setting dirty marks this node
            // alone.
            set { if (!value && m_Control != null) m_Control.IsDirty = false; base.IsDirty = value; }
        }

        [ProtoMember(1, Name = @"Control", AsReference = true)]
        internal Connection m_Control = null;
        public Connection Control
        {
            get { return m_Control; }
            set { if (m_Control != value) { IsDirty = true; m_Control = value; } }
        }

        public override bool Valid
        {
            // A missing control is allowed, but a control with no target or an invalid target
            // makes the node invalid.
            get { return base.Valid && (Control == null || (Control.To != null && Control.To.Valid)); }
        }

        public override Connection AddOutput(Connection connection)
        {
            // Only one output is accepted. A second connection gets null and leaves SelectedOutput
            // unchanged.
            if (Output.Count == 0)
            {
                SelectedOutput = connection;
                return base.AddOutput(connection);
            }
            else return null;
        }

        public override bool RemoveOutput(Connection connection)
        {
            // The control connection is cleared here directly, without setting IsDirty, before the
            // regular outputs are checked.
            if (m_Control == connection)
            {
                m_Control = null;
                return true;
            }
            else return base.RemoveOutput(connection);
        }

        public override void PurgeSubTree()
        {
            base.PurgeSubTree();
            if (m_Control != null)
            {
                // The target is detached from its input and removed from the tree before its own
                // subtree is purged, and the control reference is dropped last.
                m_Control.To.Input = null;
                Tree.Remove(m_Control.To);
                if (m_Control.To is OutputComponent) ((OutputComponent)m_Control.To).PurgeSubTree();
                m_Control = null;
            }
        }

        public override bool ReplaceReferences(Asset original, Asset replacement)
        {
            // With a null original nothing is matched, so nothing is visited and false is
            // returned.
            if (original == null) return false;

            bool replaced = base.ReplaceReferences(original, replacement);

            // The base replacement runs first, so the control subtree is still visited whatever
            // the base returned. The result is true if either part replaced something.
            return (Control != null && Control.To != null && Control.To.ReplaceReferences(original, replacement)) || replaced;
        }
    }

    [ProtoContract(Name = @"Field")]
    internal class Field : Record
    {
        internal Field() { }
        public Field(string name, Library library) : base(name, library) { }
        public Field(string name, Field original, Library library) : base(name, original, library) { m_DefaultValue = original.DefaultValue; }

        [ProtoMember(1, Name = @"DefaultValue")]
        internal float m_DefaultValue = 0f;
        public float DefaultValue
        {
            get { return m_DefaultValue; }
            set { if (m_DefaultValue != value) { IsDirty = true; m_DefaultValue = value; } }
        }
    }

    [ProtoContract(Name = @"Interrupter")]
    internal class Interrupter : DecoratorComponent
    {
        internal Interrupter() { }
        public Interrupter(Tree tree) : base(tree) { }
        public Interrupter(Interrupter original, Tree tree) : base(original, tree) { }

        public override string Description { get { return @"Interrupters are evaluated every tick a connection going through them is.

Each evaluation, the interrupter ticks its control input and if the result is Failure, in stead of (in case of Success) letting the tick pass through, it resets and returns Failure itself.

Control tick resulting in Running effectively delays child execution."; }
        }
    }

    [ProtoContract(Name = @"VersionContainer")]
    internal class VersionContainer
    {
        /// <summary>
        /// New containers are stamped with this version. Valid accepts only versions 1 to 3, so
        /// raising this needs a matching case there.
        /// </summary>
        private const int kSerializationVersion = 3;
        internal string m_JSONChunkSeparator;

        public VersionContainer() { }

        [ProtoMember(1, Name = @"Version")]
        internal int m_Version = kSerializationVersion;
        public int Version { get { return m_Version; } }

        /// <summary>
        /// Rejects 0 and any unknown future version.
        /// </summary>
        public bool Valid { get { switch (Version) { case 1: case 2: case 3: { return true; } default: { return false; } } } }
    }

    [ProtoContract(Name = @"DebuggerSettings")]
    internal class DebuggerSettings : Asset
    {
        public DebuggerSettings() { }

        [ProtoMember(1, Name = @"AutoLaunch")]
        internal bool m_AutoLaunch = false;
        public bool AutoLaunch { get { return m_AutoLaunch; } set { if (value != m_AutoLaunch) { m_AutoLaunch = value; IsDirty = true; } } }

        [ProtoMember(2, Name = @"DefaultFrequency")]
        internal int m_DefaultFrequency = 20;
        /// <summary>
        /// Compared with the old value before assigning, so setting the same value does not mark
        /// the settings dirty.
        /// </summary>
        public int DefaultFrequency { get { return m_DefaultFrequency; } set { if (value != m_DefaultFrequency) { m_DefaultFrequency = value; IsDirty = true; } } }
    }

    internal class StringReferenceCache<T> where T : class
    {
        private Dictionary<int, string> m_Strings = new Dictionary<int, string>();
        private Dictionary<T, int> m_References = new Dictionary<T, int>();
        private int m_LastID = -1;

        public StringReferenceCache() { }

        public ICollection<string> Strings { get { return m_Strings.Values; } }
        public ICollection<T> References { get { return m_References.Keys; } }

        private string GetString(int id) { return m_Strings.ContainsKey(id) ? m_Strings[id] : null; }
        private int GetID(string value, bool create = false)
        {
            // Reuses an existing id when the value is already stored, so equal strings share one
            // entry. The scan is linear in the number of stored strings, and with duplicate values
            // the first entry met in enumeration wins.
            if (m_Strings.ContainsValue(value))
                foreach (KeyValuePair<int, string> entry in m_Strings)
                    if (entry.Value == value)
                        return entry.Key;

            if (create)
            {
                // Ids count up from 0 and are never reused, even after Cleanup removes entries, so
                // an id always names at most one string.
                m_Strings[++m_LastID] = value;
                return m_LastID;
            }
            return -1;
        }

        public void UpdateReference(T reference, string value)
        {
            // A reference maps to exactly one id. Reassigning it leaves the old string in place
            // until Cleanup drops it once nothing points there.
            m_References[reference] = GetID(value, true);
        }

        public void Clear()
        {
            m_Strings.Clear();
            m_References.Clear();
        }

        public void RemoveRange(IEnumerable<T> targets)
        {
            // Copies the targets before removing, so a sequence that reads from References itself
            // can be passed without enumerating a collection being changed.
            List<T> list = new List<T>(targets);
            foreach (var track in list)
                m_References.Remove(track);
        }

        public void Cleanup()
        {
            // get an impromptu collection of all nonreferenced entries and then remove them
            List<int> nonreferenced = new List<int>();
            // Strings are collected first and removed in a second loop because a Dictionary cannot
            // be changed while it is being enumerated.
            foreach (var str in m_Strings)
                if (!m_References.ContainsValue(str.Key))
                    nonreferenced.Add(str.Key);

            foreach (var str in nonreferenced)
                m_Strings.Remove(str);
        }
    }
}
