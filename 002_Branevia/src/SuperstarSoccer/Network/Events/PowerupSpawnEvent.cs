/*
 * Serialises a spawned power-up as an int id, a signed-byte type and an optional spawn position in
 * Thrift fields 1 to 3. Write always sends the id and the type, but the position only when it is
 * non-null. Read builds a new PackedVector3 when field 3 arrives and skips unknown or mistyped
 * fields.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A power-up spawned by the host (code 50).
    /// </summary>
    public class PowerupSpawnEvent : TBase
    {
        public int PowerupId { get; set; }
        /// <summary>
        /// Written as a signed byte with no check on its value; this class attaches no meaning to
        /// it.
        /// </summary>
        public sbyte PowerUpType { get; set; }
        /// <summary>
        /// Each coordinate is rounded to thousandths when built from a Vector3; for example, x =
        /// 12.3456 packs to 12346.
        /// </summary>
        public PackedVector3 SpawnPosition { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("PowerupSpawnEvent"));
            oprot.WriteFieldBegin(new TField("PowerupId", TType.I32, 1));
            oprot.WriteI32(PowerupId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("PowerUpType", TType.Byte, 2));
            oprot.WriteByte(PowerUpType);
            oprot.WriteFieldEnd();
            // If SpawnPosition is null the message has no field 3, and SpawnPosition then stays
            // null on a newly constructed receiver.
            if (SpawnPosition != null)
            {
                oprot.WriteFieldBegin(new TField("SpawnPosition", TType.Struct, 3));
                SpawnPosition.Write(oprot);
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
                    case 1 when field.Type == TType.I32:
                        PowerupId = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.Byte:
                        PowerUpType = iprot.ReadByte();
                        break;
                    case 3 when field.Type == TType.Struct:
                        SpawnPosition = new PackedVector3();
                        SpawnPosition.Read(iprot);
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
