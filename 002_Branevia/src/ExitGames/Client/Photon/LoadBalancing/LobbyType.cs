namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Types of Lobbies connected to Photon Server. They define if and how room names are unique 
    /// and what listing and matchmaking process is used for them.
    /// </summary>
    public enum LobbyType : byte { 
                                   /// <summary>Standard lobby where room names are unique (per application and region). This is the default type and was the only one before this enum existed.</summary>
                                   Default = 0, 
                                   /// <summary>Reserved for internal use. May be removed at any time.</summary>
                                   SqlLobby =2,
                                   /// <summary>Advanced lobby where room names are not unique (per application and region) and rooms can have any amount of "expected players" to improve matchmaking. You can use SerialMatching or RandomMatching to find rooms in such a lobby.</summary>
                                   AsyncRandomLobby = 3 }
}
