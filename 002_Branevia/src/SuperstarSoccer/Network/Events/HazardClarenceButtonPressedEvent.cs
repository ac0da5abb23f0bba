/*
 * Serialises a button press as two signed bytes, ButtonId and TeamId, and an optional PackedFixed
 * timestamp, as Thrift fields 1 to 3. Write skips the timestamp when it is null. Read builds a new
 * PackedFixed for the timestamp when it is present and skips any unknown or mistyped field.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A Clarence button pressed at a match time in ms (code 70).
    /// </summary>
    public class HazardClarenceButtonPressedEvent : TBase
    {
        public sbyte ButtonId { get; set; }
        public sbyte TeamId { get; set; }
        /// <summary>
        /// Held as a PackedFixed, so a time set with new PackedFixed(t) is stored as t times 1000,
        /// rounded, and ToFloat divides it back; for example, 12.3456 is stored as 12346 and reads
        /// back as 12.346.
        /// </summary>
        public PackedFixed Timestamp { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardClarenceButtonPressedEvent"));
            oprot.WriteFieldBegin(new TField("ButtonId", TType.Byte, 1));
            oprot.WriteByte(ButtonId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("TeamId", TType.Byte, 2));
            oprot.WriteByte(TeamId);
            oprot.WriteFieldEnd();
            // Without a timestamp the message still carries both ids; no default time is filled
            // in.
            if (Timestamp != null)
            {
                oprot.WriteFieldBegin(new TField("Timestamp", TType.Struct, 3));
                Timestamp.Write(oprot);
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
                        ButtonId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        TeamId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Struct:
                        Timestamp = new PackedFixed();
                        Timestamp.Read(iprot);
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
