/*
 * Holds two debugger options as a serialized asset, an auto-launch flag and a default frequency.
 * Each setter marks the asset dirty only when the new value differs.
 */
namespace Behave.Assets
{
    using ProtoBuf;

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
        /// New settings start at 20 unless a stored value overrides it.
        /// </summary>
        public int DefaultFrequency { get { return m_DefaultFrequency; } set { if (value != m_DefaultFrequency) { m_DefaultFrequency = value; IsDirty = true; } } }
    }
}
