namespace Branevia.SuperstarSoccer.Platform.v10 {
    /// <summary>
    /// The possible connectivitiy states.
    /// </summary>
    public enum ConnectionStatus {
        /// <summary>
        /// The status of whether the player is online or not is unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// The player currently has internet connectivity, and responded properly to the last call.
        /// </summary>
        Online,

        /// <summary>
        /// The player currently does not have internet connectivity, or the last call fails to go through.
        /// </summary>
        Offline,
    }
}
