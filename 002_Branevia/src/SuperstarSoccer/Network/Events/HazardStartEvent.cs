/*
 * Serialises a hazard start as two signed bytes, HazardId and VariationId, in Thrift fields 1 and
 * 2, and parses them back in any order.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A hazard started by the host (code 60).
    /// </summary>
    public class HazardStartEvent : TBase
    {
        public sbyte HazardId { get; set; }
        /// <summary>
        /// Always written, so a variation of 0 is sent explicitly rather than omitted.
        /// </summary>
        public sbyte VariationId { get; set; }

        /// <summary>
        /// Write emits field 1 and then field 2, but Read does not depend on that order.
        /// </summary>
        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardStartEvent"));
            oprot.WriteFieldBegin(new TField("HazardId", TType.Byte, 1));
            oprot.WriteByte(HazardId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("VariationId", TType.Byte, 2));
            oprot.WriteByte(VariationId);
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
                // Matching on id plus type means a field 2 sent with a different type is skipped,
                // not misread as the variation.
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        HazardId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        VariationId = iprot.ReadByte();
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
