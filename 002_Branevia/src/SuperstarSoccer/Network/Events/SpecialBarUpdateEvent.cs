/*
 * Sends a team byte together with a PackedFixed value as a Thrift struct. Write always emits field
 * 1 and emits field 2 only when Value is set. Read rebuilds both fields until it meets the stop
 * field.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A team's special bar completion (code 43).
    /// </summary>
    public class SpecialBarUpdateEvent : TBase
    {
        public sbyte Team { get; set; }
        public PackedFixed Value { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("SpecialBarUpdateEvent"));
            oprot.WriteFieldBegin(new TField("Team", TType.Byte, 1));
            oprot.WriteByte(Team);
            oprot.WriteFieldEnd();
            // A null Value produces a message that carries only the team, and the receiver keeps
            // its own Value, which is null on a new instance.
            if (Value != null)
            {
                oprot.WriteFieldBegin(new TField("Value", TType.Struct, 2));
                Value.Write(oprot);
                oprot.WriteFieldEnd();
            }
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
                        Team = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Struct:
                        // The nested PackedFixed reads its own fields from the same protocol, so
                        // it must consume exactly its own struct before ReadFieldEnd runs.
                        Value = new PackedFixed();
                        Value.Read(iprot);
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
