/*
 * Stores a float as an int scaled by 1000 so it travels as a single Thrift I32 field. The float
 * constructor rounds to the nearest thousandth, ToFloat divides back, and Write and Read carry
 * only the int.
 */
using Thrift.Protocol;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A float as a fixed-point int in thousandths, from bar fractions of 0..1 up to match times in ms
    /// (about 2,000,000).
    /// </summary>
    public class PackedFixed : TBase
    {
        public int Value { get; set; }

        /// <summary>
        /// Used by readers that create an empty instance and then call Read; Value starts at 0.
        /// </summary>
        public PackedFixed()
        {
        }

        public PackedFixed(float p_value)
        {
            // Example: 0.4567f becomes 457, which ToFloat returns as 0.457, so digits past the
            // thousandth are lost. Inputs beyond about 2,147,483 no longer fit an int, and near
            // 2,000,000 a float cannot hold thousandths at all.
            Value = Mathf.RoundToInt(p_value * 1000f);
        }

        public float ToFloat()
        {
            return Value / 1000f;
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PackedFixed"));
            oprot.WriteFieldBegin(new TField("Value", TType.I32, 1));
            oprot.WriteI32(Value);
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
                    case 1 when field.Type == TType.I32:
                        Value = iprot.ReadI32();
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
