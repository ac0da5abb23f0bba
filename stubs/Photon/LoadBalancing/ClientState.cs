// Stand-in for the Photon LoadBalancing client: the connection states a client passes through.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public enum ClientState
	{
		Uninitialized,
		ConnectingToNameServer,
		ConnectedToNameServer,
		Authenticating,
		Authenticated,
		ConnectingToMasterserver,
		ConnectedToMaster,
		JoinedLobby,
		Joining,
		ConnectingToGameserver,
		ConnectedToGameserver,
		Joined,
		Leaving,
		Left,
		Disconnecting,
		Disconnected
	}
}
