namespace Branevia.SuperstarSoccer.AttachableItems {
    /// <summary>
    /// The different prerequisite to unlock an item.
    /// </summary>
    public enum AttachableItemUnlockPrerequisite {
        /// <summary>
        /// None is 0, the value of any unset prerequisite field.
        /// </summary>
        None,
        Item,
        PlayerLevel,
    }
}
