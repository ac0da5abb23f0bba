/*
 * Carries only the ending hazard's signed-byte id as Thrift field 1, written every time and read
 * back with unknown fields skipped.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A hazard ended by the host (code 61).
    /// </summary>
    public class HazardEndEvent : TBase
    {
        /// <summary>
        /// Same field id and byte type as HazardId in HazardStartEvent, so start and end messages
        /// encode the hazard id identically.
        /// </summary>
        public sbyte HazardId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardEndEvent"));
            oprot.WriteFieldBegin(new TField("HazardId", TType.Byte, 1));
            oprot.WriteByte(HazardId);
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
                        HazardId = iprot.ReadByte();
                        break;
                    // A mistyped or unknown field is consumed whole and ignored, and HazardId
                    // keeps its value.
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
