/*
 * Sends and receives one canned chat message as a Thrift struct. Write always emits all four
 * fields, with ids 1 to 4, followed by a stop marker. Read loops over incoming fields in whatever
 * order they arrive and picks each one by id and wire type.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A canned chat message (code 113).
    /// </summary>
    public class CannedChatMessageEvent : TBase
    {
        public sbyte Team { get; set; }
        public sbyte MessageId { get; set; }
        public sbyte PlayerClubId { get; set; }
        public bool IsChampionMessage { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("CannedChatMessageEvent"));
            // On the wire, fields are identified by these numeric ids, not by their names, so the
            // ids and types here must match the cases in Read.
            oprot.WriteFieldBegin(new TField("Team", TType.Byte, 1));
            oprot.WriteByte(Team);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("MessageId", TType.Byte, 2));
            oprot.WriteByte(MessageId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PlayerClubId", TType.Byte, 3));
            oprot.WriteByte(PlayerClubId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IsChampionMessage", TType.Bool, 4));
            oprot.WriteBool(IsChampionMessage);
            oprot.WriteFieldEnd();
            // The stop marker ends the struct, and Read's loop exits when it reaches it.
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
                    // A known id arriving with a different wire type falls through to default and
                    // is skipped. In that case, and whenever a field is absent, the property keeps
                    // its previous value.
                    case 1 when field.Type == TType.Byte:
                        Team = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Byte:
                        MessageId = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Byte:
                        PlayerClubId = iprot.ReadByte();
                        break;
                    case 4 when field.Type == TType.Bool:
                        IsChampionMessage = iprot.ReadBool();
                        break;
                    default:
                        // Unmatched fields are skipped by their wire type, so a message that
                        // carries extra fields still parses.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
