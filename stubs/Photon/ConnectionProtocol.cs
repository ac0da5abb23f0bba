// Stand-in for the Photon client (ExitGames.Client.Photon): transport choice; the in-process cloud needs none.
namespace ExitGames.Client.Photon
{
	public enum ConnectionProtocol : byte
	{
		Udp = 0
	}
}
