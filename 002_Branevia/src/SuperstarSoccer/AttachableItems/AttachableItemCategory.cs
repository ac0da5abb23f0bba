namespace Branevia.SuperstarSoccer.AttachableItems {
    /// <summary>
    /// Categories of attached items
    /// </summary>
    public enum AttachableItemCategory {
        /// <summary>
        /// None is the first member, so a zero-initialized field reads as None.
        /// </summary>
        None,
        Back,
        Head,
        Face,
        Goalkeeper,
    }
}
