namespace ExitGames.Client.Photon.LoadBalancing
{
    /// <summary>
    /// Reasons why the client disconnected from Photon.
    /// </summary>
    public enum DisconnectCause
    {
       /// <summary>No error was tracked, thus clean disconnect from either the client or the server.</summary>        
        None = 0,
        /// <summary>Most Photon Cloud licenses enforce a simultaneous connection limit for the servers. Exceeding that limit lead to server-side disconnect of all Ccu Userbase exceeding users.</summary>                    
        DisconnectByServerUserLimit = 1,
         /// <summary>The server refused the authentication values.</summary>
        InvalidAuthentication = 6,        
        /// <summary>The maximum of concurrent users was reached.</summary>
        MaxCcuReached = 7,
        /// <summary>You specified in the AppSettings a region that does not exist.</summary>
        InvalidRegion = 8,
        /// <summary>
        /// Members are listed out of numeric order, with 2 to 5 declared at the end. Every value is
        /// explicit, so position carries no meaning and a new member needs its own unused number.
        /// </summary>
        OperationNotAllowedInCurrentState = 9,
        /// <summary>The custom authentication failed.</summary>
        CustomAuthenticationFailed = 10,
        /// <summary>The connection could not be established.</summary>
        ExceptionOnConnect = 2,
        /// <summary>The server disconnected this client due to timing out (missing acknowledgement) or access to a unresponsive server.</summary>
        DisconnectByServer = 3,
        /// <summary>The connection timed out.</summary>
        TimeoutDisconnect = 4,
        /// <summary>An exception not handled elsewhere caused the disconnect.</summary>
        Exception = 5
    }
}
