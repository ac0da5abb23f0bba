/*
 * Carries a single 32-bit match start time as a one-field Thrift struct, written by Write and
 * parsed back by Read under field id 1.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// The match start time (code 101).
    /// </summary>
    public class SetMatchStartTimeEvent : TBase
    {
        public int MatchStartTime { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("SetMatchStartTimeEvent"));
            oprot.WriteFieldBegin(new TField("MatchStartTime", TType.I32, 1));
            // Always sent, so a start time of zero is transmitted explicitly rather than omitted.
            oprot.WriteI32(MatchStartTime);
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
                    // Because of the type guard, an id 1 field that arrives with any type other
                    // than I32 is skipped, and MatchStartTime stays as it was.
                    case 1 when field.Type == TType.I32:
                        MatchStartTime = iprot.ReadI32();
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
