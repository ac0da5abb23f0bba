/*
 * Encodes a Unity Vector3 as three ints, each the component times 1000 and rounded, sent as Thrift
 * I32 fields 1 to 3. The Vector3 constructor scales on the way in, AsUnityVector3 divides by 1000
 * on the way out, and Write and Read move only the ints.
 */
using Thrift.Protocol;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A Vector3 as three fixed-point ints in thousandths (about +-2,000,000 units), so positions,
    /// velocities and the -1000 "no target" spot all fit.
    /// </summary>
    public class PackedVector3 : TBase
    {
        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }

        /// <summary>
        /// Lets Read fill a fresh instance; any component whose field is missing stays 0.
        /// </summary>
        public PackedVector3()
        {
        }

        public PackedVector3(Vector3 p_vector)
        {
            // Example: (1.5, -0.25, 3.2) packs to (1500, -250, 3200). Each axis is rounded on its
            // own, so 0.0004 packs to 0.
            X = Mathf.RoundToInt(p_vector.x * 1000f);
            Y = Mathf.RoundToInt(p_vector.y * 1000f);
            Z = Mathf.RoundToInt(p_vector.z * 1000f);
        }

        /// <summary>
        /// Builds a new Vector3 on each get, so changing the returned value does not alter X, Y or
        /// Z.
        /// </summary>
        public Vector3 AsUnityVector3
        {
            get { return new Vector3(X / 1000f, Y / 1000f, Z / 1000f); }
        }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PackedVector3"));
            oprot.WriteFieldBegin(new TField("X", TType.I32, 1));
            oprot.WriteI32(X);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Y", TType.I32, 2));
            oprot.WriteI32(Y);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("Z", TType.I32, 3));
            oprot.WriteI32(Z);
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
                // Components may arrive in any order, and a field with an unexpected id or type is
                // skipped.
                switch (field.ID)
                {
                    case 1 when field.Type == TType.I32:
                        X = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.I32:
                        Y = iprot.ReadI32();
                        break;
                    case 3 when field.Type == TType.I32:
                        Z = iprot.ReadI32();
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
