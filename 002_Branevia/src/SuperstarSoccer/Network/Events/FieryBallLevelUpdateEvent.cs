/*
 * Serialises three signed bytes, FieryBallLevel, FieryBallComboLevel and EventType, as Thrift
 * fields 1 to 3, and parses them back. Write always emits all three, so a message built by this
 * class carries every value. Read accepts the fields in any order and leaves a property unchanged
 * if its field is absent or arrives with a type other than byte.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// The fiery ball level, with a combo level of -1 for no combo (code 35).
    /// </summary>
    public class FieryBallLevelUpdateEvent : TBase
    {
        public sbyte FieryBallLevel { get; set; }
        public sbyte FieryBallComboLevel { get; set; }
        /// <summary>
        /// EventType is only carried here; nothing in this class checks or interprets its value.
        /// </summary>
        public sbyte EventType { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("FieryBallLevelUpdateEvent"));
            oprot.WriteFieldBegin(new TField("FieryBallLevel", TType.Byte, 1));
            oprot.WriteByte(FieryBallLevel);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("FieryBallComboLevel", TType.Byte, 2));
            oprot.WriteByte(FieryBallComboLevel);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("EventType", TType.Byte, 3));
            oprot.WriteByte(EventType);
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
                        FieryBallLevel = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        FieryBallComboLevel = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Byte:
                        EventType = iprot.ReadByte();
                        break;
                    // Skipping by the declared type consumes the whole unexpected field, nested
                    // structs included, before ReadFieldEnd runs.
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
