/*
 * Serializes one player's profile details as a Thrift struct in the same field-by-field way. Write
 * sends the byte, double and i32 fields on every call, and sends the name (id 2) only when it is
 * non-null. Read assigns each field whose id and wire type match and skips everything else until
 * the stop marker.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A player's name, rating, club, level, rank and client version (code 107).
    /// </summary>
    public class UpdatePlayerInfoEvent : TBase
    {
        public sbyte TeamId { get; set; }
        public string PlayerName { get; set; }
        /// <summary>
        /// This goes out as a Thrift double (id 3); GameClientVersion goes out as an i32 (id 7).
        /// </summary>
        public double PlayerRating { get; set; }
        public sbyte PlayerClubId { get; set; }
        public sbyte PlayerLevel { get; set; }
        public sbyte PlayerRank { get; set; }
        public int GameClientVersion { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("UpdatePlayerInfoEvent"));
            oprot.WriteFieldBegin(new TField("TeamId", TType.Byte, 1));
            oprot.WriteByte(TeamId);
            oprot.WriteFieldEnd();
            // When the name is null, field 2 is left out; Read then keeps PlayerName at its prior
            // value, which is null on a new instance.
            if (PlayerName != null)
            {
                oprot.WriteFieldBegin(new TField("PlayerName", TType.String, 2));
                oprot.WriteString(PlayerName);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("PlayerRating", TType.Double, 3));
            oprot.WriteDouble(PlayerRating);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PlayerClubId", TType.Byte, 4));
            oprot.WriteByte(PlayerClubId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PlayerLevel", TType.Byte, 5));
            oprot.WriteByte(PlayerLevel);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PlayerRank", TType.Byte, 6));
            oprot.WriteByte(PlayerRank);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("GameClientVersion", TType.I32, 7));
            oprot.WriteI32(GameClientVersion);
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
                // For example, if id 3 arrives typed as I32, the Double guard fails, the value is
                // skipped, and PlayerRating is left unchanged.
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        TeamId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.String:
                        PlayerName = iprot.ReadString();
                        break;
                    case 3 when field.Type == TType.Double:
                        PlayerRating = iprot.ReadDouble();
                        break;
                    case 4 when field.Type == TType.Byte:
                        PlayerClubId = iprot.ReadByte();
                        break;
                    case 5 when field.Type == TType.Byte:
                        PlayerLevel = iprot.ReadByte();
                        break;
                    case 6 when field.Type == TType.Byte:
                        PlayerRank = iprot.ReadByte();
                        break;
                    case 7 when field.Type == TType.I32:
                        GameClientVersion = iprot.ReadI32();
                        break;
                    // Any other id is skipped by its type, so fields added later do not break this
                    // reader.
                    default:
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                // This closes every field, whether it was read or skipped.
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
