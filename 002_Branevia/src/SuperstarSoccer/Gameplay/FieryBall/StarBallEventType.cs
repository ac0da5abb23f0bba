/*
 * Star ball challenge kinds, numbered implicitly from None at 0 to SweetSpotPass at 5.
 */
namespace Branevia.SuperstarSoccer.Gameplay.FieryBall {
    public enum StarBallEventType {
        None,
        QuickMoves,
        DribbleThatTackle,
        StealAChargingBall,
        HoldThisCharge,
        SweetSpotPass,
    }
}
