namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    ///   Options for caching of events. This type is used by
    ///   LoadBalancing.RaiseEventOptions
    /// </summary>
    /// <seealso cref="RaiseEventOptions" />
    public enum EventCaching : byte { 
                                      /// <summary>Default value (not sent). Do not cache this event.</summary>
                                      DoNotCache, 
                                      /// <summary>Merge this event's keys into the cache at the specified Photon Cache slice index by update it in the cache or adding it to the cache if it wasn't there yet, without removing others.</summary>
                                      [System.Obsolete("This is an item for the Exitgames.Server.PhotonHiveActors. Don't use this for Photon clients.")]
                                      MergeCache, 
                                      /// <summary>Replace the event in the cache at the specified index (or add the event as new cache entry). This flushes immediately. The Photon Server will always only store the    L A S T event in the cache.</summary>
                                      [System.Obsolete("This is an item for the Exitgames.Server.PhotonHiveActors. Don't use this for Photon clients.")]
                                      ReplaceCache, 
                                      /// <summary>Remove cached events that have the same code and matching HashCode.</summary>
                                      [System.Obsolete("This is an item for the Exitgames.Server.PhotonHiveActors. Don't use this for Photon clients.")]
                                      RemoveCache, 
                                      /// <summary>Add this event to the room's cache (available for late joiners).</summary>
                                      AddToRoomCache,
                                      /// <summary>Add this event to the cache of the current player actor (available to other players when they join).</summary>
                                      /// <remarks>The Photon Server will add [actorNr, value] when the event is inserted, so the caching clients know who cached the event. In the data structure actorNr is the key and cannot be updated/replaced. So other players can't tell when an actor cached twice (e.g. overwriting older data).</remarks>
                                      AddToRoomCacheGlobal, 
                                      /// <summary>Remove this event (or several) from the room cache that were previously added with AddToRoomCache or AddToRoomCacheGlobal.</summary>
                                      RemoveFromRoomCache,
                                      /// <summary>Remove cached events that have the same code and actorNumber.</summary>
                                      RemoveFromRoomCacheForActorsLeft,
                                      /// <summary>
                                      /// Increase the slice index and use the increased value to cache this event. The first event cached in an empty room will have slice index 0.
                                      /// </summary>
                                      SliceIncreaseIndex = 10,
                                      /// <summary>
                                      /// Set the slice index and use that value to store this event. This does not change the "live" value of the slice index.
                                      /// </summary>
                                      SliceSetIndex,
                                      /// <summary>
                                      /// Remove all event of the current slice index and all slices with lower index. The current slice index value is not changed.
                                      /// </summary>
                                      SlicePurgeIndex,
                                      /// <summary>
                                      /// Remove up to the current slice index in the room cache for slices that are lower than the set index.
                                      /// </summary>
                                      SlicePurgeUpToIndex
                                    }
}
