/*
 * Packs a goalkeeper interception into a Thrift struct of seven fields: team, intercept position
 * and its time, interception type, reaction, palm rebound vector and an int timestamp. Write emits
 * the byte and int fields every time, but the three struct fields only when they are non-null, so
 * a receiver must cope with them missing. Read walks the fields until the stop marker and builds a
 * fresh PackedVector3 or PackedFixed for each struct field it finds. Absent fields keep their
 * previous value, which is null on a new instance.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A goalkeeper's interception (code 112).
    /// </summary>
    public class GKReactionEvent : TBase
    {
        public sbyte Team { get; set; }
        public PackedVector3 InterceptPosition { get; set; }
        /// <summary>
        /// Time of the intercept as a PackedFixed in thousandths, unlike Timestamp, which is a
        /// plain int.
        /// </summary>
        public PackedFixed InterceptPositionTime { get; set; }
        public sbyte InterceptionType { get; set; }
        public sbyte Reaction { get; set; }
        public PackedVector3 PalmReboundVector { get; set; }
        /// <summary>
        /// Sent as I32 field 7 with no scaling, so the value goes over the wire exactly as set.
        /// </summary>
        public int Timestamp { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("GKReactionEvent"));
            oprot.WriteFieldBegin(new TField("Team", TType.Byte, 1));
            oprot.WriteByte(Team);
            oprot.WriteFieldEnd();
            // A null field is left out rather than written, and the reader then sees no field 2 at
            // all.
            if (InterceptPosition != null)
            {
                oprot.WriteFieldBegin(new TField("InterceptPosition", TType.Struct, 2));
                InterceptPosition.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (InterceptPositionTime != null)
            {
                oprot.WriteFieldBegin(new TField("InterceptPositionTime", TType.Struct, 3));
                InterceptPositionTime.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("InterceptionType", TType.Byte, 4));
            oprot.WriteByte(InterceptionType);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Reaction", TType.Byte, 5));
            oprot.WriteByte(Reaction);
            oprot.WriteFieldEnd();
            if (PalmReboundVector != null)
            {
                oprot.WriteFieldBegin(new TField("PalmReboundVector", TType.Struct, 6));
                PalmReboundVector.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I32, 7));
            oprot.WriteI32(Timestamp);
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
                    case 1 when field.Type == TType.Byte:
                        Team = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Struct:
                        // A new instance is made on each read, so a vector held from an earlier
                        // read is not modified; the nested Read consumes the struct up to its own
                        // stop marker.
                        InterceptPosition = new PackedVector3();
                        InterceptPosition.Read(iprot);
                        break;
                    case 3 when field.Type == TType.Struct:
                        InterceptPositionTime = new PackedFixed();
                        InterceptPositionTime.Read(iprot);
                        break;
                    case 4 when field.Type == TType.Byte:
                        InterceptionType = iprot.ReadByte();
                        break;
                    case 5 when field.Type == TType.Byte:
                        Reaction = iprot.ReadByte();
                        break;
                    case 6 when field.Type == TType.Struct:
                        PalmReboundVector = new PackedVector3();
                        PalmReboundVector.Read(iprot);
                        break;
                    case 7 when field.Type == TType.I32:
                        Timestamp = iprot.ReadI32();
                        break;
                    default:
                        // Ids outside 1 to 7, or a known id with an unexpected type, are skipped
                        // whole.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
