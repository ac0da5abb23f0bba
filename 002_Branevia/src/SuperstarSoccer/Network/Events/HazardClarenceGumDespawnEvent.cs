/*
 * Sends one int, GumId, as Thrift I32 field 1 and reads it back, skipping other fields.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A gum projectile despawned (code 72).
    /// </summary>
    public class HazardClarenceGumDespawnEvent : TBase
    {
        /// <summary>
        /// A full 32-bit id; Write sends it even when it is 0, since plain ints have no presence
        /// check.
        /// </summary>
        public int GumId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardClarenceGumDespawnEvent"));
            oprot.WriteFieldBegin(new TField("GumId", TType.I32, 1));
            oprot.WriteI32(GumId);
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
                    // The type guard means an id sent as another integer width is skipped rather
                    // than read, and GumId keeps its prior value.
                    case 1 when field.Type == TType.I32:
                        GumId = iprot.ReadI32();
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
