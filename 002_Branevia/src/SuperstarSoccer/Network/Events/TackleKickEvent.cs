/*
 * Sends the kick that follows a tackle as a Thrift struct holding two optional PackedVector3
 * values for origin and direction, plus a character byte. Write places the vectors first, under
 * ids 1 and 2, then always writes the character id under id 3. Read reverses this until it meets
 * the stop field.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// The ball kicked loose by a tackle (code 14).
    /// </summary>
    public class TackleKickEvent : TBase
    {
        public PackedVector3 ShootOrigin { get; set; }
        public PackedVector3 ShootDirection { get; set; }
        public sbyte CharacterId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("TackleKickEvent"));
            // Either vector can be null and is then left out, so a message may carry only the
            // character id.
            if (ShootOrigin != null)
            {
                oprot.WriteFieldBegin(new TField("ShootOrigin", TType.Struct, 1));
                ShootOrigin.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (ShootDirection != null)
            {
                oprot.WriteFieldBegin(new TField("ShootDirection", TType.Struct, 2));
                ShootDirection.Write(oprot);
                oprot.WriteFieldEnd();
            }
            // The character byte is written after the vectors, but Read does not depend on that
            // order because it switches on the field id.
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 3));
            oprot.WriteByte(CharacterId);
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
                    case 1 when field.Type == TType.Struct:
                        // A fresh vector is created and filled from the stream, replacing any
                        // earlier ShootOrigin reference.
                        ShootOrigin = new PackedVector3();
                        ShootOrigin.Read(iprot);
                        break;
                    case 2 when field.Type == TType.Struct:
                        ShootDirection = new PackedVector3();
                        ShootDirection.Read(iprot);
                        break;
                    case 3 when field.Type == TType.Byte:
                        CharacterId = iprot.ReadByte();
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
