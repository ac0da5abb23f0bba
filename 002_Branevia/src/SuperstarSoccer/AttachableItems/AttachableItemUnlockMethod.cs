namespace Branevia.SuperstarSoccer.AttachableItems {
    /// <summary>
    /// The different method of unlocking an item.
    /// </summary>
    public enum AttachableItemUnlockMethod {
        /// <summary>
        /// Values are implicit from 0, so an unset field reads as Gold.
        /// </summary>
        Gold,
        CupVictory,
        ClubSeasonVictory,
        Rentable,
    }
}
