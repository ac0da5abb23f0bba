/*
 * Carries the 32-bit mechanic id of a missed tackle as a one-field Thrift struct, written by Write
 * and matched by Read under field id 1.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A tackle that missed (code 12).
    /// </summary>
    public class TackleDidntHitCharacterEvent : TBase
    {
        public int MechanicId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TackleDidntHitCharacterEvent"));
            oprot.WriteFieldBegin(new TField("MechanicId", TType.I32, 1));
            // Always written, so a zero mechanic id is sent rather than left to the receiver's
            // default.
            oprot.WriteI32(MechanicId);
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
                    // Other ids and other types are skipped, so the message can carry extra fields
                    // that this class ignores.
                    case 1 when field.Type == TType.I32:
                        MechanicId = iprot.ReadI32();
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
