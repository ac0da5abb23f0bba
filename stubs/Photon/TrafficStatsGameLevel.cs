// Stand-in for the Photon client (ExitGames.Client.Photon): longest gaps between the game's service calls.
using System;

namespace ExitGames.Client.Photon
{
	public class TrafficStatsGameLevel
	{
		int lastDispatch;
		int lastSend;

		public int LongestDeltaBetweenDispatching { get; private set; }

		public int LongestDeltaBetweenSending { get; private set; }

		internal void Dispatched()
		{
			int now = Environment.TickCount;
			if (lastDispatch != 0)
			{
				LongestDeltaBetweenDispatching = Math.Max(LongestDeltaBetweenDispatching, now - lastDispatch);
			}
			lastDispatch = now;
		}

		internal void Sent()
		{
			int now = Environment.TickCount;
			if (lastSend != 0)
			{
				LongestDeltaBetweenSending = Math.Max(LongestDeltaBetweenSending, now - lastSend);
			}
			lastSend = now;
		}
	}
}
