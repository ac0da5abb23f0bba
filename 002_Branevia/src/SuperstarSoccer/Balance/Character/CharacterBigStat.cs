namespace Branevia.SuperstarSoccer.Balance.Character {
    /// <summary>
    /// Notable values in the character stats, represented using a grade system from D to A.
    /// </summary>
    public enum CharacterBigStat {
        /// <summary>
        /// Names match CharacterStat's Running to Shooting, but those are 50 to 53.
        /// </summary>
        Running,
        Passing,
        Tackling,
        Shooting,
    }
}
