/*
 * Serialises a pass as sender and receiver ids, a HighPass flag and an optional sender forward
 * vector in Thrift fields 1 to 4. Write always sends the two ids and the flag, and adds
 * SenderForward only when it is set. Read takes each field only when its id and type match, and
 * builds a new PackedVector3 for field 4.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A pass from one character to another (code 3).
    /// </summary>
    public class PassBallEvent : TBase
    {
        public sbyte SenderCharacterId { get; set; }
        public sbyte ReceiverCharacterId { get; set; }
        public bool HighPass { get; set; }
        /// <summary>
        /// Held in thousandths, so a direction like (0.8, 0, 0.6) travels as (800, 0, 600) and
        /// comes back as (0.8, 0, 0.6).
        /// </summary>
        public PackedVector3 SenderForward { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PassBallEvent"));
            oprot.WriteFieldBegin(new TField("SenderCharacterId", TType.Byte, 1));
            oprot.WriteByte(SenderCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("ReceiverCharacterId", TType.Byte, 2));
            oprot.WriteByte(ReceiverCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("HighPass", TType.Bool, 3));
            oprot.WriteBool(HighPass);
            oprot.WriteFieldEnd();
            // A null SenderForward omits field 4, and SenderForward then stays null on a newly
            // constructed receiver.
            if (SenderForward != null)
            {
                oprot.WriteFieldBegin(new TField("SenderForward", TType.Struct, 4));
                SenderForward.Write(oprot);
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
                        SenderCharacterId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        ReceiverCharacterId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Bool:
                        HighPass = iprot.ReadBool();
                        break;
                    case 4 when field.Type == TType.Struct:
                        SenderForward = new PackedVector3();
                        SenderForward.Read(iprot);
                        break;
                    // Unknown or mistyped fields are skipped, so the reader does not fail on
                    // fields it has no case for.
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
