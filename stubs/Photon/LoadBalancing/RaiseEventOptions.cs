// Stand-in for the Photon LoadBalancing client: how a raised event is kept for players joining later.
namespace ExitGames.Client.Photon.LoadBalancing
{
	public class RaiseEventOptions
	{
		public static readonly RaiseEventOptions Default = new RaiseEventOptions();

		public EventCaching CachingOption;
	}
}
