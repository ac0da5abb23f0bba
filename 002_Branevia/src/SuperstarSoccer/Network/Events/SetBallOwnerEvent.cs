/*
 * Serializes a ball-owner change and its timestamp as a Thrift struct. Write and Read pair up by
 * field id, 1 for the owner byte and 2 for the 32-bit timestamp, and Read stops at the stop field
 * that Write always emits last.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A new ball owner, -1 for none (code 2).
    /// </summary>
    public class SetBallOwnerEvent : TBase
    {
        public sbyte NewOwnerId { get; set; }
        public int Timestamp { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("SetBallOwnerEvent"));
            oprot.WriteFieldBegin(new TField("NewOwnerId", TType.Byte, 1));
            // Written as one signed byte, so -1 round-trips as -1, and owner ids must stay within
            // -128 to 127.
            oprot.WriteByte(NewOwnerId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Timestamp", TType.I32, 2));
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
                // Read does not clear properties first, so a field missing from the stream keeps
                // whatever value the instance already held.
                TField field = iprot.ReadFieldBegin();
                if (field.Type == TType.Stop)
                {
                    break;
                }
                switch (field.ID)
                {
                    case 1 when field.Type == TType.Byte:
                        NewOwnerId = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.I32:
                        Timestamp = iprot.ReadI32();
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
