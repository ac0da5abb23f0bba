namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    ///   Options for optional "Custom 3rd-party Authentication" (3PA) values. This type is used by OpAuthenticate.
    /// </summary>
    /// <remarks>
    ///   Used as operation parameter "Code".@n
    ///   Enables login without external (3rd party) account management, while still allowing users to keep
    ///   a "portable identity" and use it on any service and game using Photon.@n
    ///   The ID can be a GUID or come from an account peristed outside Photon. It could use a credential
    ///   but not that must in this case.@n
    ///   Depending on the chosen server-side setup and/or webservices, IDs must be unique and verified by
    ///   either a third-party's webservice (2) or the Photon Cloud dashboard.@n
    /// </remarks>
    public enum CustomAuthenticationType : byte { /// <summary>Use a custom authentification service.</summary>
                                                  /// <summary>
                                                  /// This is explicitly 0, so a zero-initialized value
                                                  /// reads as Custom rather than None.
                                                  /// </summary>
                                                  Custom = 0,
        /// <summary>Authenticates users by their Steam Account. Set Steam userID and your Steam WebKey via SetAuthParameters.</summary>
        Steam, /// <summary>Authenticates users by their Facebook Account. Set Facebook userID and validated OAuthToken via SetAuthParameters.</summary>
        Facebook, /// <summary>Disables custom authentication. Same as not providing any AuthenticationValues for connect (more precisely for: OpAuthenticate).</summary>
        /// <summary>
        /// None is 255, the byte maximum, so disabling authentication never collides with Steam and
        /// Facebook, which take 1 and 2 implicitly.
        /// </summary>
        None = byte.MaxValue
    }
}
