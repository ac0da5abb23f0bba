/*
 * Character actions, grouped in hundreds by kind: shoot 100s, pass 200s, dribble 300s, tackle 400,
 * special move 500 and 600, stun 700, reactions 800s and defending from 1000.
 */
namespace Branevia.SuperstarSoccer.Input {
    /// <summary>
    /// Possible actions for a character.
    /// </summary>
    public enum CharacterAction {
        None = 0,

        #region Shoot Actions

        Shoot = 100,
        ShootCharging,
        HeadStrike,
        ShootChargingDuringReceivingPass,

        #endregion

        #region Pass Actions

        /// <summary>
        /// The pass block runs from 200 to 206 and ends with ReceivingPass.
        /// </summary>
        Pass = 200,
        PassCharging,
        HeadPass,
        PassChargingDuringReceivingPass,
        LowLerp,
        HighLerp,
        ReceivingPass, // A pass was done to this character, but they might not be the receiver.

        #endregion

        #region Dribble Actions

        DribbleIntro = 300,
        DribbleActive,
        DribbleRecovery,

        #endregion

        #region Tackle Actions

        Tackle = 400,

        #endregion

        #region Special Move Actions

        SpecialMoveIntro = 500,
        /// <summary>
        /// The action phase has its own 600 block instead of following the intro at 501.
        /// </summary>
        SpecialMoveAction = 600,

        #endregion

        #region Other Actions

        Stun = 700,

        Commemoration = 800,
        Sad,

        #endregion

        #region Defending

        /// <summary>
        /// Defending skips the 900s and runs from 1000 to ChipShot at 1006.
        /// </summary>
        DefenseStance = 1000,
        RunToPosition,
        PickupBall,
        DefenseLerp,
        DefenseRecovery,
        ChipShotHolding,
        ChipShot,

        #endregion
    }
}
