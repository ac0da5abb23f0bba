using System;

namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Used to define the level on which we want a property-change event.
    /// </summary>
    [Flags]
    public enum PropertyTypeFlag : byte
    {
        /// <summary>No property level.</summary>
        None = 0x00, 
        /// <summary>Flag used to get Game properties</summary>
        Game=0x01, 
        /// <summary>Flag used to get Actor properties</summary>
        Actor=0x02,
        /// <summary>Flag used to get Game and Actor properties</summary>
        GameAndActor = Game | Actor        
    }
}
