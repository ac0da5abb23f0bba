/*
 * Sends one team id byte as a single-field Thrift struct; Write produces field 1 and a stop
 * marker, and Read loops until that marker.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A team finished its selection (code 106).
    /// </summary>
    public class TeamSelectionFinishedEvent : TBase
    {
        public sbyte TeamId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TeamSelectionFinishedEvent"));
            oprot.WriteFieldBegin(new TField("TeamId", TType.Byte, 1));
            // Written as a signed byte, so team ids must fit between -128 and 127.
            oprot.WriteByte(TeamId);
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
                    // A field with id 1 but another wire type, or any other id, is skipped, and
                    // TeamId keeps its prior value.
                    case 1 when field.Type == TType.Byte:
                        TeamId = iprot.ReadByte();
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
