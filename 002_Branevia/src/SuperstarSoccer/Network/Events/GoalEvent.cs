/*
 * Serialises a single signed byte, ScorerTeam, as Thrift field 1 and reads it back, skipping any
 * other field.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A goal scored by a team (code 110).
    /// </summary>
    public class GoalEvent : TBase
    {
        /// <summary>
        /// Written unconditionally, so a default instance sends team 0.
        /// </summary>
        public sbyte ScorerTeam { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("GoalEvent"));
            oprot.WriteFieldBegin(new TField("ScorerTeam", TType.Byte, 1));
            oprot.WriteByte(ScorerTeam);
            oprot.WriteFieldEnd();
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        public void Read(TProtocol iprot)
        {
            iprot.ReadStructBegin();
            while (true)
            {
                // Read ends only on the stop marker; ReadFieldEnd after each field keeps the
                // protocol in step with the writer's WriteFieldEnd.
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        ScorerTeam = iprot.ReadByte();
                        break;
                    default:
                        // A field 1 that is not a byte falls here too and is skipped, leaving
                        // ScorerTeam unchanged.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
