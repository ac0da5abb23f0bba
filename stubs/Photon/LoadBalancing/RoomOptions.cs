// Stand-in for the Photon LoadBalancing client: settings for a room being created.
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class RoomOptions
	{
		public byte MaxPlayers;
		public Hashtable CustomRoomProperties;
		public string[] CustomRoomPropertiesForLobby;
	}
}
