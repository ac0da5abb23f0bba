// Stand-in for the Photon client (ExitGames.Client.Photon): the property table used for room properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
	}
}
