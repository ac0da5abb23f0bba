/*
 * Serialises the hit character's signed-byte id as Thrift field 1 and parses it back, ignoring any
 * other field.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A gum projectile that hit a character (code 71).
    /// </summary>
    public class HazardClarenceGumHitCharacterEvent : TBase
    {
        /// <summary>
        /// Signed byte on the wire, holding -128 to 127.
        /// </summary>
        public sbyte CharacterId { get; set; }

        /// <summary>
        /// Always writes field 1 and then the stop marker, so the message has a fixed shape.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardClarenceGumHitCharacterEvent"));
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 1));
            oprot.WriteByte(CharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                // Each pass reads one field header: a Stop type ends the struct, and anything else
                // is read or skipped, then closed with ReadFieldEnd.
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        CharacterId = iprot.ReadByte();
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
