/*
 * A library record that holds one float default value. The copying constructor carries the value
 * over, and the setter marks the record dirty only when the value changes.
 */
namespace Behave.Assets
{
    using ProtoBuf;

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
}
