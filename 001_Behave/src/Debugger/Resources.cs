/*
 * Returns the local IP address reported by Unity's Network.player, parsed into an IPAddress; Parse
 * throws if the string is not a valid address.
 */
using System.Net;
using UnityEngine;

namespace Behave.Debugger {
	//============================================================================================================
	class Resources {

		//------------------------------------------------------------------------------------------------------------
		public static IPAddress GetLocalIP() {
			return(IPAddress.Parse(Network.player.ipAddress));
		}
	}
}
