/*
 * Serializes a special-move hit as a Thrift struct of attacker id, victim id and a hazard flag
 * under field ids 1, 2 and 3. Write always emits all three fields before the stop field. Read
 * assigns each field as it arrives and skips anything it does not recognise.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A special move that hit a character or a hazard (code 41).
    /// </summary>
    public class SpecialMoveHitEvent : TBase
    {
        public sbyte AttackerCharacterId { get; set; }
        public sbyte VictimCharacterId { get; set; }
        /// <summary>
        /// VictimCharacterId is written whatever this flag holds, because Write never checks it, so
        /// receivers must read the two values together.
        /// </summary>
        public bool VictimIsHazard { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("SpecialMoveHitEvent"));
            oprot.WriteFieldBegin(new TField("AttackerCharacterId", TType.Byte, 1));
            oprot.WriteByte(AttackerCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("VictimCharacterId", TType.Byte, 2));
            oprot.WriteByte(VictimCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("VictimIsHazard", TType.Bool, 3));
            oprot.WriteBool(VictimIsHazard);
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
                    // Fields are matched by id and type, not by position, so a sender may order
                    // them differently and Read still fills the right properties.
                    case 1 when field.Type == TType.Byte:
                        AttackerCharacterId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        VictimCharacterId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Bool:
                        VictimIsHazard = iprot.ReadBool();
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
