/*
 * Sends the stadium id as a one-byte Thrift field under id 1; Write emits that field and a stop
 * marker, and Read loops over fields until the marker.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// The chosen stadium (code 104).
    /// </summary>
    public class UpdateMatchInfoStadiumEvent : TBase
    {
        public sbyte StadiumId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("UpdateMatchInfoStadiumEvent"));
            oprot.WriteFieldBegin(new TField("StadiumId", TType.Byte, 1));
            // Always written, so stadium 0 is sent rather than omitted; ids above 127 cannot be
            // represented in this sbyte.
            oprot.WriteByte(StadiumId);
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
                        // StadiumId is left untouched when no valid id 1 byte field arrives, so a
                        // fresh instance then reports 0.
                        StadiumId = iprot.ReadByte();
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
