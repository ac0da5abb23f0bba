/*
 * Lists every tunable character statistic, numbered implicitly from 0 in declaration order.
 * Movement, shooting, passing, tackling, dribbling, ball-hit and special-move values come first (0
 * to 49). The four graded stats follow (50 to 53), then chip, lerp, timing and header values (54
 * to 69).
 */
namespace Branevia.SuperstarSoccer.Balance.Character {
    /// <summary>
    /// All the statistics of a character as represented in the roadmap.
    /// </summary>
    public enum CharacterStat {
        /// <summary>
        /// No member sets a value, so each one's number is its position: MoveSpeed is 0 and
        /// PerfectShotEndTime is 49. Inserting or reordering a member shifts every later number and
        /// changes any value stored as an integer.
        /// </summary>
        MoveSpeed,
        MoveAcceleration,
        MoveDeceleration,
        TurningSpeed,
        SprintMultiplier,
        MinShootingStrength,
        MaxShootingStrength,
        MinShootingTime,
        MaxShootingTime,
        DefaultVerticalShootingAngle,
        MinChargeVerticalShootingAngle,
        MaxChargeVerticalShootingAngle,
        MinChargeHorizontalShootingAngle,
        MaxChargeHorizontalShootingAngle,
        ShootingTurnSpeed,
        ChargingShootMoveSpeedMultiplier,
        TackleKickStrength,
        TackleKickAngle,
        MinPassingStrength,
        MaxPassingStrength,
        MinPassingStrengthDistance,
        MaxPassingStrengthDistance,
        MinHighPassingStrength,
        MaxHighPassingStrength,
        MinHighPassingStrengthDistance,
        MaxHighPassingStrengthDistance,
        TacklingStartupTime,
        TacklingActiveTime,
        TacklingRecoveryTime,
        TacklingDistance,
        TacklingSpeed,
        TacklingKnockdownTime,
        DribblingStartupTime,
        DribblingActiveTime,
        DribblingRecoveryTime,
        DribblingDistance,
        DribblingSpeed,
        LooseBallChaseRadius,
        BallHitSpeedToRebound,
        BallHitSpeedToStun,
        BallHitStunDuration,
        ModelTurningSpeed,
        SpecialMoveDuration,
        SpecialMoveKnockdownTime,
        SpecialMoveMovementSpeedBonus,
        SpecialMoveHitChargeTime,
        SpecialMoveStartsChargedUp,
        SpecialBarChargeMultiplier,
        PerfectShotStartTime,
        PerfectShotEndTime,

        /// <summary>
        /// These share their names with CharacterBigStat but are 50 to 53 here, not 0 to 3, so
        /// converting between the two enums must go by name and not by a numeric cast.
        /// </summary>
        Running,
        Passing,
        Tackling,
        Shooting,

        /// <summary>
        /// Numbering continues at 54 and ends at 69 with MaxHeadPassingStrengthDistance, so adding
        /// new stats at the end keeps every earlier value.
        /// </summary>
        LerpShotStrength,
        ChipShotAngle,
        MinChipShotTime,
        MaxChipShotTime,
        MinChipShotStrength,
        MaxChipShotStrength,
        MinPassingTime,
        MaxPassingTime,
        PerfectPassStartTime,
        PerfectPassEndTime,
        HighPassStartPoint,
        HeadShootingStrength,
        MinHeadPassingStrength,
        MaxHeadPassingStrength,
        MinHeadPassingStrengthDistance,
        MaxHeadPassingStrengthDistance,
    }
}
