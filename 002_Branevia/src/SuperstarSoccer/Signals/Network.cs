/*
 * Shared static signals that carry network events between otherwise unconnected code: received
 * player data, connection-state changes, local team selection and disconnection, with senders and
 * listeners using the same instances.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Signals
{
	public static class Network
	{
		#region To be removed later
		public static Signal<int,byte[],int> OnPlayerDataReceived = new Signal<int,byte[],int>();		
		public static Signal<NetworkManager.ConnectionStates> OnConnectionStateChanged = new Signal<NetworkManager.ConnectionStates>();
		public static Signal OnLocalTeamSelected = new Signal();
		public static Signal OnNetworkDisconnect = new Signal();
		#endregion
	}
}
