/*
 * Carries a goalkeeper's chance roll over Thrift. Write emits Team as field 1 and ChanceRoll as
 * field 2, and Read fills the same properties in whatever order the fields arrive.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A goalkeeper's chance roll (code 111).
    /// </summary>
    public class GKChanceRollEvent : TBase
    {
        public sbyte Team { get; set; }
        public double ChanceRoll { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("GKChanceRollEvent"));
            oprot.WriteFieldBegin(new TField("Team", TType.Byte, 1));
            oprot.WriteByte(Team);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("ChanceRoll", TType.Double, 2));
            oprot.WriteDouble(ChanceRoll);
            oprot.WriteFieldEnd();
            // The stop marker ends the field list. Read's loop exits only when it sees it.
            oprot.WriteFieldStop();
            oprot.WriteStructEnd();
        }

        /// <summary>
        /// Read does not reset the properties, so a field that is absent from the input keeps its
        /// previous value.
        /// </summary>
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
                    // If the id matches but the wire type differs, the field falls through to
                    // default and is skipped.
                    case 1 when field.Type == TType.Byte:
                        Team = iprot.ReadByte();
                        break;
                    case 2 when field.Type == TType.Double:
                        ChanceRoll = iprot.ReadDouble();
                        break;
                    default:
                        // Skip consumes the unknown field's whole value, so the next
                        // ReadFieldBegin starts on a field boundary.
                        TProtocolUtil.Skip(iprot, field.Type);
                        break;
                }
                iprot.ReadFieldEnd();
            }
            iprot.ReadStructEnd();
        }
    }
}
