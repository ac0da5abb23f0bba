/*
 * Carries a team id and a timestamp between peers as a Thrift struct. Write emits both fields
 * under ids 1 and 2, then a stop marker. Read walks the fields until it reaches that marker, so
 * both methods must keep the same id and wire type for each value.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// Sent when a team's characters go back to their starting spots (code 0).
    /// </summary>
    public class ResetCharacterPositionsEvent : TBase
    {
        public sbyte TeamId { get; set; }
        public int Timestamp { get; set; }

        /// <summary>
        /// Both fields are always written, even when zero, so a reader never falls back to defaults
        /// for this event.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ResetCharacterPositionsEvent"));
            oprot.WriteFieldBegin(new TField("TeamId", TType.Byte, 1));
            oprot.WriteByte(TeamId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I32, 2));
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
                        TeamId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.I32:
                        Timestamp = iprot.ReadI32();
                        break;
                    default:
                        // An unknown id, or a known id arriving with a different wire type, is
                        // skipped rather than failing, and the matching property keeps its value.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
