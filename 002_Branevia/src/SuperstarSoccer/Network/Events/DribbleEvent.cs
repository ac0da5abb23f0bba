/*
 * Sends and receives a dribble start as a Thrift struct. It holds a character id (field 1), a
 * direction stored as a nested PackedVector3 struct (field 2) and an int timestamp (field 3). Read
 * takes these fields in any order and matches each one by id and wire type.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A dribble started (code 20).
    /// </summary>
    public class DribbleEvent : TBase
    {
        public sbyte CharacterId { get; set; }
        public PackedVector3 DribbleDirection { get; set; }
        public int Timestamp { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("DribbleEvent"));
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 1));
            oprot.WriteByte(CharacterId);
            oprot.WriteFieldEnd();
            // When the direction is null, field 2 is left out entirely. A reader then keeps
            // whatever DribbleDirection it already held.
            if (DribbleDirection != null)
            {
                oprot.WriteFieldBegin(new TField("DribbleDirection", TType.Struct, 2));
                DribbleDirection.Write(oprot);
                oprot.WriteFieldEnd();
            }
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I32, 3));
            oprot.WriteI32(Timestamp);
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
                        // A fresh PackedVector3 is created before reading, so the nested struct
                        // reads its own fields from the stream up to its own stop marker.
                        DribbleDirection = new PackedVector3();
                        DribbleDirection.Read(iprot);
                        break;
                    case 3 when field.Type == TType.I32:
                        Timestamp = iprot.ReadI32();
                        break;
                    default:
                        // Fields with an unknown id or an unexpected type are skipped by their
                        // wire type, which keeps the stream aligned for the next field.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
