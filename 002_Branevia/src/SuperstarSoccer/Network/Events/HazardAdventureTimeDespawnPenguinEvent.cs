using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A penguin despawned by the host (code 66). PenguinId has the same field id as in the spawn
    /// event, which the sender writes for this code too.
    /// </summary>
    public class HazardAdventureTimeDespawnPenguinEvent : TBase
    {
        public int PenguinId { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("HazardAdventureTimeDespawnPenguinEvent"));
            oprot.WriteFieldBegin(new TField("PenguinId", TType.I32, 1));
            oprot.WriteI32(PenguinId);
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
                        PenguinId = iprot.ReadI32();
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
