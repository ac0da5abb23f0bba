/*
 * Describes a shot for the network as a Thrift struct holding the shooter byte, two nested
 * PackedVector3 values for origin and direction, and three flags. Write sends fields 1 to 6 in
 * order and leaves out either vector when it is null. Read accepts the fields in any order until
 * the stop field and builds a fresh PackedVector3 for each vector it finds. Both sides must agree
 * on ids and wire types, because a mismatched field is skipped without any error.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A shot; CharacterId 99 means no known shooter (code 4).
    /// </summary>
    public class ShootBallEvent : TBase
    {
        public sbyte CharacterId { get; set; }
        /// <summary>
        /// May be null; field 2 is then absent from the stream, and a freshly created reader leaves
        /// it null.
        /// </summary>
        public PackedVector3 ShootOrigin { get; set; }
        public PackedVector3 ShootDirection { get; set; }
        public bool IsPerfectShoot { get; set; }
        public bool IsChipShot { get; set; }
        public bool IsHeadStrike { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("ShootBallEvent"));
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 1));
            oprot.WriteByte(CharacterId);
            oprot.WriteFieldEnd();
            // Only the vectors are null-checked; the byte and the flags are value types and are
            // always written.
            if (ShootOrigin != null)
            {
                oprot.WriteFieldBegin(new TField("ShootOrigin", TType.Struct, 2));
                ShootOrigin.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (ShootDirection != null)
            {
                oprot.WriteFieldBegin(new TField("ShootDirection", TType.Struct, 3));
                ShootDirection.Write(oprot);
                oprot.WriteFieldEnd();
            }
            // The three flags are written as separate booleans, so any combination can be sent,
            // such as a chip shot that is also perfect.
            oprot.WriteFieldBegin(new TField("IsPerfectShoot", TType.Bool, 4));
            oprot.WriteBool(IsPerfectShoot);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IsChipShot", TType.Bool, 5));
            oprot.WriteBool(IsChipShot);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IsHeadStrike", TType.Bool, 6));
            oprot.WriteBool(IsHeadStrike);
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
                        CharacterId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Struct:
                        // A new vector is allocated before reading, so any earlier ShootOrigin
                        // object is replaced rather than changed.
                        ShootOrigin = new PackedVector3();
                        ShootOrigin.Read(iprot);
                        break;
                    case 3 when field.Type == TType.Struct:
                        ShootDirection = new PackedVector3();
                        ShootDirection.Read(iprot);
                        break;
                    case 4 when field.Type == TType.Bool:
                        IsPerfectShoot = iprot.ReadBool();
                        break;
                    case 5 when field.Type == TType.Bool:
                        IsChipShot = iprot.ReadBool();
                        break;
                    case 6 when field.Type == TType.Bool:
                        IsHeadStrike = iprot.ReadBool();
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
