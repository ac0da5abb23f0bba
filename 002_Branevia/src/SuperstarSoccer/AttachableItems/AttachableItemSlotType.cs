namespace Branevia.SuperstarSoccer.AttachableItems {
    /// <summary>
    /// The type of slot where an attachable item can be put in.
    /// </summary>
    public enum AttachableItemSlotType {
        /// <summary>
        /// There is no None member, so a zero-initialized field reads as Eyes.
        /// </summary>
        Eyes,
        Back,
        Head,
        Mouth,
    }
}
