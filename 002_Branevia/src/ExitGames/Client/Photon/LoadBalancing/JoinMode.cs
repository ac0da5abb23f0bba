namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>Setting "how" to lookup a room lets the server decide if it will create a new one or not. This
    /// decision depends on the outcome of the lookup, so an "if exists A, else B" operation can be made in a 
    /// single server roundtrip. Very useful to avoid races and redirects of late joiners.</summary>
    public enum JoinMode : byte
    {
        /// <summary>The default value identifies a plain join (same as in Photon v3).</summary>
        Default = 0, 
        /// <summary>If the room is unknown (not currently in use), it will be created. The JoinMode.Default behavior is to return an error.</summary>
        CreateIfNotExists = 1,
        /// <summary>If the named room exists already but with removed players (also known as "inactive"), it can be rejoined.
        /// In this case, players in the list will get re-added when they use JoinMode.RejoinOnly. If they didn't rejoin
        /// the room, they stay inactive until removed by server logic.@n
        /// This can only be specified for rooms with UserIds and PlayerTtl enabled, or room will become inactive immediately.
        /// Useful for "Find friends in room to continue playing" and similar. Informing friends where to return they can either use their UserID or just Rejoin.
        /// </summary>
        JoinOrRejoin = 2,
        /// <summary>This mode is essentially "Rejoin only" and will never create a new room.
        /// Unlike JoinMode.JoinOrRejoin this will not add inactive players to the player list and just fail if the room does not exist.@n
        /// This setting is useful for "Join the room I joined before", which can be useful for a "Rejoin and/or send events you missed while inactive".
        /// </summary>
        RejoinOnly = 3
    }
}
