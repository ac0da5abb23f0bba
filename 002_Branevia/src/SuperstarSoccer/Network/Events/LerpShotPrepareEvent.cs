/*
 * Packs a shot preparation into three Thrift fields: the shooter's signed-byte CharacterId, an
 * IsHighBall flag and an int BallHitTimestamp. All three are written every time. Read takes each
 * field only when its id and type match and skips the rest.
 */
using Thrift.Protocol;

namespace Branevia.SuperstarSoccer.Network.Events
{
    /// <summary>
    /// A lob or chip shot about to hit the ball at BallHitTimestamp (code 5).
    /// </summary>
    public class LerpShotPrepareEvent : TBase
    {
        public sbyte CharacterId { get; set; }
        /// <summary>
        /// Written as a Thrift bool, so a default instance sends false.
        /// </summary>
        public bool IsHighBall { get; set; }
        /// <summary>
        /// A raw I32 with no fixed-point scaling, unlike the PackedFixed times in GKReactionEvent
        /// and HazardClarenceButtonPressedEvent; it goes over the wire exactly as set.
        /// </summary>
        public int BallHitTimestamp { get; set; }

        public void Write(TProtocol oprot)
        {
            oprot.WriteStructBegin(new TStruct("LerpShotPrepareEvent"));
            oprot.WriteFieldBegin(new TField("CharacterId", TType.Byte, 1));
            oprot.WriteByte(CharacterId);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("IsHighBall", TType.Bool, 2));
            oprot.WriteBool(IsHighBall);
            oprot.WriteFieldEnd();
            oprot.WriteFieldBegin(new TField("BallHitTimestamp", TType.I32, 3));
            oprot.WriteI32(BallHitTimestamp);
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
                    case 2 when field.Type == TType.Bool:
                        // A field 2 arriving with another type skips past this case, and
                        // IsHighBall keeps its previous value.
                        IsHighBall = iprot.ReadBool();
                        break;
                    case 3 when field.Type == TType.I32:
                        BallHitTimestamp = iprot.ReadI32();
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
