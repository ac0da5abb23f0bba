/*
 * Describes a spawn caused by a special move as a Thrift struct of two character id bytes and an
 * optional PackedVector3 position. Write always sends both ids, then sends the position only when
 * it is not null. Read rebuilds whichever fields appear until the stop marker.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A special move that spawns something; VictimCharacterId -1 means no target (code 42).
    /// </summary>
    public class SpecialMoveSpawnEvent : TBase
    {
        public sbyte AttackerCharacterId { get; set; }
        public sbyte VictimCharacterId { get; set; }
        public PackedVector3 SpawnPosition { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("SpecialMoveSpawnEvent"));
            oprot.WriteFieldBegin(new TField("AttackerCharacterId", TType.Byte, 1));
            oprot.WriteByte(AttackerCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("VictimCharacterId", TType.Byte, 2));
            // The signed byte keeps -1 as -1 on the wire and back, which is how the no-target case
            // survives the round trip.
            oprot.WriteByte(VictimCharacterId);
            oprot.WriteFieldEnd();
            // Leaving SpawnPosition null drops field 3 entirely, so a newly constructed receiver
            // sees null rather than a zero vector.
            if (SpawnPosition != null)
            {
                oprot.WriteFieldBegin(new TField("SpawnPosition", TType.Struct, 3));
                SpawnPosition.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        AttackerCharacterId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        VictimCharacterId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Struct:
                        // Each read creates a new vector before filling it, so the parsed position
                        // never shares an object with an earlier one.
                        SpawnPosition = new PackedVector3();
                        SpawnPosition.Read(iprot);
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
