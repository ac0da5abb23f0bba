/*
 * Keys for match values such as goals per side, remaining time, special bars and per-player shot
 * charge, with None at 0.
 */
namespace Branevia.SuperstarSoccer.Data {
    public enum GameDataType {
        None = 0,
        LeftSideGoals,
        RightSideGoals,
        MatchTimeRemaining,
        LeftSideSpecialBar,
        RightSideSpecialBar,
        FieryBallLevel,
        ShootChargeAmountPlayer1,
        ShootChargeAmountPlayer2,
        MaxChargeAmountPlayer1,
        MaxChargeAmountPlayer2,
    }
}
