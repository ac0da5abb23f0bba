/*
 * Carries a stun between peers as a Thrift struct of stunner and stunned ids, a PackedFixed
 * duration and a stun type byte, under ids 1 to 4. Write sends the three bytes every time and the
 * duration only when it is set. Read takes fields in any order until the stop field and skips
 * unknown or mistyped ones.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A stun; StunnerId 99 means no stunner (code 30).
    /// </summary>
    public class StunEvent : TBase
    {
        public sbyte StunnerId { get; set; }
        public sbyte StunnedId { get; set; }
        public PackedFixed Duration { get; set; }
        public sbyte StunType { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("StunEvent"));
            oprot.WriteFieldBegin(new TField("StunnerId", TType.Byte, 1));
            // 99 fits in a signed byte, so the no-stunner marker is written and read back
            // unchanged.
            oprot.WriteByte(StunnerId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("StunnedId", TType.Byte, 2));
            oprot.WriteByte(StunnedId);
            oprot.WriteFieldEnd();
            // When Duration is null, field 3 is omitted while StunType after it is still written,
            // so a gap in the ids is normal on the wire.
            if (Duration != null)
            {
                oprot.WriteFieldBegin(new TField("Duration", TType.Struct, 3));
                Duration.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("StunType", TType.Byte, 4));
            oprot.WriteByte(StunType);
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
                        StunnerId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        StunnedId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Struct:
                        Duration = new PackedFixed();
                        Duration.Read(iprot);
                        break;
                    case 4 when field.Type == TType.Byte:
                        // StunType is read as a raw signed byte; Read does not check it against
                        // any set of known types.
                        StunType = iprot.ReadByte();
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
