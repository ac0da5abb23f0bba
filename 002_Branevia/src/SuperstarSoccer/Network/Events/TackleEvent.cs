/*
 * Serializes the start of a tackle as a Thrift struct of seven fields. They are a 32-bit mechanic
 * id, the tackler byte, three PackedVector3 values for direction, start and target, a 32-bit
 * timestamp and a target byte. Write emits them in id order, leaves out any vector that is null,
 * and ends with a stop field. Read loops until that stop field, assigns each field whose id and
 * wire type match, and skips the rest, so ids 1 to 7 and their types must stay the same on both
 * sides.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A tackle started; TargetCharacterId -1 means no ball owner (code 10).
    /// </summary>
    public class TackleEvent : TBase
    {
        public int MechanicId { get; set; }
        public sbyte CharacterId { get; set; }
        public PackedVector3 TackleDirection { get; set; }
        public PackedVector3 StartPosition { get; set; }
        public PackedVector3 TargetPosition { get; set; }
        public int Timestamp { get; set; }
        public sbyte TargetCharacterId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TackleEvent"));
            oprot.WriteFieldBegin(new TField("MechanicId", TType.I32, 1));
            oprot.WriteI32(MechanicId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 2));
            oprot.WriteByte(CharacterId);
            oprot.WriteFieldEnd();
            // Each vector is optional on the wire: a null one is left out and stays null on a
            // fresh receiver, so consumers must check each vector before use.
            if (TackleDirection != null)
            {
                oprot.WriteFieldBegin(new TField("TackleDirection", TType.Struct, 3));
                TackleDirection.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (StartPosition != null)
            {
                oprot.WriteFieldBegin(new TField("StartPosition", TType.Struct, 4));
                StartPosition.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (TargetPosition != null)
            {
                oprot.WriteFieldBegin(new TField("TargetPosition", TType.Struct, 5));
                TargetPosition.Write(oprot);
                oprot.WriteFieldEnd();
            }
            // The timestamp and the target byte follow the vectors and are always sent, even when
            // all three vectors were omitted.
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I32, 6));
            oprot.WriteI32(Timestamp);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("TargetCharacterId", TType.Byte, 7));
            // -1 goes out as a single signed byte, and ReadByte returns it as -1 into the sbyte
            // property.
            oprot.WriteByte(TargetCharacterId);
            oprot.WriteFieldEnd();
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
                    case 1 when field.Type == TType.I32:
                        MechanicId = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.Byte:
                        CharacterId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Struct:
                        // A new PackedVector3 is made for every vector field read, so a repeated
                        // id 3 replaces the earlier vector rather than merging with it.
                        TackleDirection = new PackedVector3();
                        TackleDirection.Read(iprot);
                        break;
                    case 4 when field.Type == TType.Struct:
                        StartPosition = new PackedVector3();
                        StartPosition.Read(iprot);
                        break;
                    case 5 when field.Type == TType.Struct:
                        TargetPosition = new PackedVector3();
                        TargetPosition.Read(iprot);
                        break;
                    case 6 when field.Type == TType.I32:
                        Timestamp = iprot.ReadI32();
                        break;
                    case 7 when field.Type == TType.Byte:
                        TargetCharacterId = iprot.ReadByte();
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
