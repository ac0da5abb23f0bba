/*
 * Carries the serialization format version as member 1, set to 3 in new containers. Valid accepts
 * versions 1, 2 and 3 and rejects anything else, such as 0.
 */
namespace Behave.Assets
{
    using ProtoBuf;

    [ProtoContract(Name = @"VersionContainer")]
    internal class VersionContainer
    {
        private const int kSerializationVersion = 3;
        internal string m_JSONChunkSeparator;

        public VersionContainer() { }

        [ProtoMember(1, Name = @"Version")]
        internal int m_Version = kSerializationVersion;
        public int Version { get { return m_Version; } }

        public bool Valid { get { switch (Version) { case 1: case 2: case 3: { return true; } default: { return false; } } } }
    }
}
