namespace Branevia.SuperstarSoccer.Input {
    /// <summary>
    /// The buttons the game understands to be valid actions to be performed.
    /// This should hide any multi-platform or localization aspect.
    /// </summary>
    public enum GameplayInput {
        /// <summary>
        /// None is -1. An unset field holds 0, which matches no member.
        /// </summary>
        None = -1,

        /// <summary>
        /// PassEnd takes 101 implicitly, right before Dribble at 102.
        /// </summary>
        PassBegin = 100,
        PassEnd,

        Dribble = 102,

        Switch = 200,
        Tackle = 201,
        SwitchByDirection = 202,

        SpecialMoveStart = 300,
        SpecialMoveEnd = 301,

        ShootBegin = 1000,
        ShootEnd = 1001,

        Movement = 2000,
    }
}
