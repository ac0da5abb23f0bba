/*
 * Carries a collected power-up's int id and the collecting character's signed-byte id as Thrift
 * fields 1 and 2. Both are always written and are read back in any order.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A power-up collected by a character (code 52).
    /// </summary>
    public class PowerupCollectedEvent : TBase
    {
        /// <summary>
        /// Same field id and I32 type as PowerupId in PowerupSpawnEvent, so both messages encode
        /// the power-up id identically.
        /// </summary>
        public int PowerupId { get; set; }
        /// <summary>
        /// Byte field 2, limited to -128 to 127 as a signed byte.
        /// </summary>
        public sbyte CharacterId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PowerupCollectedEvent"));
            oprot.WriteFieldBegin(new TField("PowerupId", TType.I32, 1));
            oprot.WriteI32(PowerupId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 2));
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
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1 when field.Type == TType.I32:
                        PowerupId = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.Byte:
                        CharacterId = iprot.ReadByte();
                        break;
                    default:
                        // Anything other than an I32 field 1 or a byte field 2 is skipped and
                        // leaves both properties unchanged.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
