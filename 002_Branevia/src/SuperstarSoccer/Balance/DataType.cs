namespace Branevia.SuperstarSoccer.Balance {
    /// <summary>
    /// The different types of balance data in the game.
    /// </summary>
    public enum DataType {
        /// <summary>
        /// None is -1, so a zero-initialized field reads as Character, not None.
        /// </summary>
        None = -1,
        Character,
    }
}
