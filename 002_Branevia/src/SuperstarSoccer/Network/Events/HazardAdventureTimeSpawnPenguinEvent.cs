/*
 * Carries a spawned penguin's int id plus optional position and direction vectors as Thrift fields
 * 1 to 3. Write always emits PenguinId but adds each vector only when it is set. Read rebuilds
 * each vector from its nested struct and skips unknown fields. PenguinId has the same field id and
 * I32 type as in HazardAdventureTimeDespawnPenguinEvent, so both messages encode the id
 * identically.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A penguin spawned by the host (code 65).
    /// </summary>
    public class HazardAdventureTimeSpawnPenguinEvent : TBase
    {
        public int PenguinId { get; set; }
        public PackedVector3 SpawnPosition { get; set; }
        /// <summary>
        /// Sent as a PackedVector3, so each component is rounded to thousandths; a direction such
        /// as (0.7071, 0, 0.7071) arrives as (0.707, 0, 0.707).
        /// </summary>
        public PackedVector3 SpawnDirection { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardAdventureTimeSpawnPenguinEvent"));
            oprot.WriteFieldBegin(new TField("PenguinId", TType.I32, 1));
            oprot.WriteI32(PenguinId);
            oprot.WriteFieldEnd();
            // Leaving SpawnPosition null omits field 2, and SpawnPosition then stays null on a
            // freshly constructed receiver.
            if (SpawnPosition != null)
            {
                oprot.WriteFieldBegin(new TField("SpawnPosition", TType.Struct, 2));
                SpawnPosition.Write(oprot);
                oprot.WriteFieldEnd();
            }
            if (SpawnDirection != null)
            {
                oprot.WriteFieldBegin(new TField("SpawnDirection", TType.Struct, 3));
                SpawnDirection.Write(oprot);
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
                        PenguinId = iprot.ReadI32();
                        break;
                    case 2 when field.Type == TType.Struct:
                        SpawnPosition = new PackedVector3();
                        SpawnPosition.Read(iprot);
                        break;
                    case 3 when field.Type == TType.Struct:
                        SpawnDirection = new PackedVector3();
                        SpawnDirection.Read(iprot);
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
