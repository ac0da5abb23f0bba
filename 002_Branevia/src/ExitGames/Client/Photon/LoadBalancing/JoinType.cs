namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// The kind of operation used to get into a room.
    /// </summary>
    public enum JoinType
    {
        /// <summary>A new room is created.</summary>
        CreateRoom = 0,
        /// <summary>A room is joined by its name.</summary>
        JoinRoom = 1,
        /// <summary>A random room is joined.</summary>
        JoinRandomRoom = 2,
        /// <summary>A room is joined by its name, or created if it does not exist.</summary>
        JoinOrCreateRoom = 3
    }
}
