/*
 * Sends and counts readiness and match-end signals. The static senders emit events with no
 * payload, and HandleEvent adds one to a NetworkManager counter for each one received, with no
 * check of the sender, so repeats also count.
 */
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;

namespace Branevia.SuperstarSoccer.Network.Handlers.Match
{
	internal class PlayerIsReadyHandler : BaseEventHandler
	{
		public static void SendPlayerReadyEvent()
		{
			NetworkManager.SendEvent(EventCodes.PlayerIsReady, true);
		}

		public static void SendMatchEndEvent()
		{
			NetworkManager.SendEvent(EventCodes.MatchEnd, true);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
		{
			switch (p_eventCode)
			{
			case EventCodes.PlayerIsReady:
				NetworkManager.ClientsReady++;
				break;
			case EventCodes.MatchEnd:
				NetworkManager.ClientsMatchEnded++;
				break;
			}
		}
	}
}
