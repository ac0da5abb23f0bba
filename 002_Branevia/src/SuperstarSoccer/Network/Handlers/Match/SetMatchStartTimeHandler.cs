/*
 * Sends and applies the match start time. SendSetMatchStartTimeEvent puts an int into a pooled
 * event, and HandleEvent passes the received value to NetworkManager.SetMatchStartTime.
 */
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;

namespace Branevia.SuperstarSoccer.Network.Handlers.Match
{
	internal class SetMatchStartTimeHandler : BaseEventHandler
	{
		private static void Log(string p_format, params object[] p_args)
		{
		}

		public static void SendSetMatchStartTimeEvent(int p_startTime)
		{
			SetMatchStartTimeEvent setMatchStartTimeEvent = EventPool<SetMatchStartTimeEvent>.Get();
			setMatchStartTimeEvent.MatchStartTime = p_startTime;
			NetworkManager.SendEvent<SetMatchStartTimeEvent>(EventCodes.SetMatchStartTime, setMatchStartTimeEvent, true);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
		{
			// Neither the event code nor the sender is checked, so every event routed to this
			// handler is decoded as a SetMatchStartTimeEvent, including one this client sent
			// itself.
			SetMatchStartTimeEvent eventData = base.GetEventData<SetMatchStartTimeEvent>(p_rawData);
			NetworkManager.SetMatchStartTime(eventData.MatchStartTime);
		}
	}
}
