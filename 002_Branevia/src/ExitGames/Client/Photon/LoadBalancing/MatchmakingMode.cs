namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// This defines join process behavior within the Photon Server
    /// for joining a random game (i.e. OpJoinRandom()).0=fill rooms (best for games with up to 5 or 10 players), 1=serial fill ((best for round / turn based games), 2=random/distributed selection, if rooms are not full (best for battle royale, space ship games, etc with many (more than 10) players).
    /// </summary>
    public enum MatchmakingMode : byte { 
                                         /// <summary>Fill rooms based on their creation time.</summary>
                                         FillRoom = 0,
                                         /// <summary>
                                         /// Find games with the same MatchmakingBucket value in the order of their creation. 
                                         /// When a game is full to capacity, the next game with the same MatchmakingBucket will be selected in the creation order. 
                                         /// With this approach, groups of players can be created and will 'nest'(2nd group will not use 1st group's room but goes to its own 2nd room with others in this group). 
                                         /// When there are no more rooms based on their creation order, selection falls back to Random Matching.
                                         /// </summary>
                                         SerialMatching, 
                                         /// <summary>
                                         /// Find a game randomly. This means groups of rooms can more freely overlap.
                                         /// </summary>
                                         RandomMatching 
                                       }
}
