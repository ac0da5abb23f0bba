/*
 * Records a tackle that connected as a Thrift struct of a 32-bit mechanic id, attacker and victim
 * id bytes and a stolen-ball flag, under ids 1 to 4. Write emits all four fields before the stop
 * field. Read fills them by id and type in whatever order they come and skips the rest.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A tackle that hit its victim (code 11).
    /// </summary>
    public class TackleHitCharacterEvent : TBase
    {
        public int MechanicId { get; set; }
        public sbyte AttackerCharacterId { get; set; }
        public sbyte VictimCharacterId { get; set; }
        /// <summary>
        /// A plain bool, so false is sent explicitly; on a fresh instance the receiver cannot tell
        /// a missing field from false.
        /// </summary>
        public bool BallWasStolen { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TackleHitCharacterEvent"));
            oprot.WriteFieldBegin(new TField("MechanicId", TType.I32, 1));
            oprot.WriteI32(MechanicId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("AttackerCharacterId", TType.Byte, 2));
            oprot.WriteByte(AttackerCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("VictimCharacterId", TType.Byte, 3));
            oprot.WriteByte(VictimCharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("BallWasStolen", TType.Bool, 4));
            oprot.WriteBool(BallWasStolen);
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
                // Matching on both id and type means that if a sender changes a field's type, that
                // field is skipped rather than misread.
                switch (field.ID)
                {
                    case 1 when field.Type == TType.I32:
                        MechanicId = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.Byte:
                        AttackerCharacterId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Byte:
                        VictimCharacterId = iprot.ReadByte();
                        break;
                    case 4 when field.Type == TType.Bool:
                        BallWasStolen = iprot.ReadBool();
                        break;
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // ReadFieldEnd runs after every field, including skipped ones, so the protocol's
                // field reading stays paired with ReadFieldBegin.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
