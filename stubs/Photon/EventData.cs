// Stand-in for the Photon client (ExitGames.Client.Photon): an event raised by another player in the room.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class EventData
	{
		public byte Code;
		public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
	}
}
