namespace ExitGames.Client.Photon.LoadBalancing
{
    ///<summary>
    /// Options for receivers of operation calls. This type is used by LoadBalancing.RaiseEventOptions.
    ///</summary>
    ///<seealso cref="RaiseEventOptions"/>
    public enum ReceiverGroup : byte
    { 
        ///<summary>Default value (not sent). Anyone else gets my event.</summary>
        Others, 
        ///<summary>Everyone in the current room (including this peer) will get this event.</summary>
        All, 
        ///<summary>The server sends this event only to the actor with the lowest actorNumber.</summary>
        /// <remarks>
        /// The "master" does not have special rights but is the one who is in this room the longest time.
        /// </remarks>
        MasterClient
    }
}
