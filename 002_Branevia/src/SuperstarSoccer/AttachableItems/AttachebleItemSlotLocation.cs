namespace Branevia.SuperstarSoccer.AttachableItems {
    /// <summary>
    /// What slots can be put attached item on.
    /// </summary>
    public enum AttachebleItemSlotLocation {
        /// <summary>
        /// Same members in the same order as AttachableItemSlotType, so values match.
        /// </summary>
        Eyes,
        Back,
        Head,
        Mouth,
    }
}
