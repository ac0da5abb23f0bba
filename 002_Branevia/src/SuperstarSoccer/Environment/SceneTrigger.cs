/*
 * Numbers the scene events a match can raise, in blocks with explicit starting values. The blocks
 * are intro and flow at 1000, camera at 2000, grizzly events at 2100, sounds from 2890, broadcast
 * sounds at 3200, UI and camera effects at 4000 and 5000, star ball at 6000 and the end cutscene
 * at 7000. SceneTriggerData carries the side and the actors that go with a trigger.
 */
namespace Branevia.SuperstarSoccer.Environment {
    public enum SceneTrigger {
        None = 0,
        /// <summary>
        /// Members that follow without a value count on from here, so Goal is 1001 and Stun is
        /// 1013, which leaves 1014 to 1019 free before RegularBallGoal.
        /// </summary>
        Intro = 1000,
        Goal,
        MatchEnd,
        GameIsTied,
        LeftSideWinning,
        RightSideWinning,
        GoalStreak,
        CountdownStart,
        WiresGlow,
        SkipIntro,
        EnterDangerZone,
        IntroSupport,
        MatchStart,
        Stun,

        // Generic play
        RegularBallGoal = 1020,
        StarBallGoal,
        MatchTimerPaused = 1025,
        MatchTimerResumed,
        PlayerVictory = 1030,
        PlayerDefeat,
        OvertimeStart = 1040,
        ExtendedOvertime,
        IntroCaptainsMoveToCenter = 1050,
        MatchRestartAfterGoal = 1060,
        CaptainWellPositioned = 1070,

        // Enter Gameplay Camera
        EnterGameplayCamera = 2000,
        ExitGameplayCamera,

        // Grizzly Events
        GrizzlyEventBurrito = 2100,
        GrizzlyEventCalzone,
        GrizzlyEventCupcake,

        // Sound triggers
        BallPossessionTeamChange = 2890,
        TackleNarrowlyMissed = 2899,
        /// <summary>
        /// Takes 2900 from the explicit 2899 above it, and PassSuccess jumps ahead to 2910.
        /// </summary>
        TackleStart,     // < TackleSound
        PassSuccess = 2910,

        // Sound of triggers
        TackleSuccess = 3000,
        /// <summary>
        /// Counts on from 3000, so the block runs up to StartChargingKickStarBall at 3021.
        /// </summary>
        DribbleSuccess,      // < DribbleSuccess
        StrongShoot,
        BallHitWallStrongly,
        BallHitCharacterStrongly,
        BallHitGoalkeeper,
        BallPass,       // < BallPass
        PerfectShot,
        GoalKeeperStrongRebound,
        TackleKnockdown,
        DribbleKnockdown,
        Shoot,          // < KickSound
        BallHitGoalPost,
        DangerZoneTackle,
        DribbleStart,        // < DribbleSound
        SpecialStart,
        StartChargingPass,      // < PassingChargingLoopSound
        StartChargingKick,      // < KickingChargingLoopSound
        StopCharging,       // < StopChargingSound
        SpecialHit,         // < SpecialMoveHitSound
        SpecialEnd,         // < SpecialMoveEndedSound
        StartChargingKickStarBall,
        /// <summary>
        /// Pinned at 3190, so the implicit run above can grow to 3189 before it collides.
        /// </summary>
        ShotTowardsGoal = 3190,

        // Sound triggers that require broadcasting (to both sides)
        SpecialReady = 3200,        // < UiSpecialReadySound
        SpecialReminder,         // < SpecialReminderSound
        SpecialIntro,

        UiGoalFedback = 4000,
        BlinkCamera = 5000,
        DarkCamera,
        Shake01Camera,

        // Star Ball
        StarBallActivate = 6000,
        StarBallShoot,
        StarBallQuickMoves,
        StarBallPerfectHeader,
        StarBallTackleBeaten,
        StarBallSuperstarCharge,
        StarBallChargeDenied,
        /// <summary>
        /// The explicit 6007 equals the value StarBallDeactivate would get after
        /// StarBallChargeDenied at 6006, so a member inserted above it would duplicate 6007.
        /// </summary>
        StarBallDeactivate = 6007,

        // End Match Cutscene
        EndMatchCutsceneStart = 7000,
    }

    /// <summary>
    /// A default instance has FieldSide Undefined, because that member is 0.
    /// </summary>
    public struct SceneTriggerData {
        // Data useful for sound trigger's macros
        public Match.FieldSide FieldSide;

        // Data useful for other actions
        public Actor.CharacterActor Agent;
        public Actor.CharacterActor Target;
    }
}
