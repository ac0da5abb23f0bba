// Stand-in for the Photon LoadBalancing client: a player; ID is the actor number in the current room.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public class Player
	{
		public int ID = -1;
	}
}
