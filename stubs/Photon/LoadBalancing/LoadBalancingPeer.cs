// Stand-in for the Photon LoadBalancing client: the peer; Service() hands queued responses and events to the client.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class LoadBalancingPeer
	{
		readonly Queue<Action> incoming = new Queue<Action>();

		public readonly TrafficStatsGameLevel TrafficStatsGameLevel = new TrafficStatsGameLevel();

		public int ServerTimeInMilliSeconds
		{
			get { return PhotonCloud.ServerTime; }
		}

		public void Service()
		{
			TrafficStatsGameLevel.Sent();
			TrafficStatsGameLevel.Dispatched();
			while (incoming.Count > 0)
			{
				incoming.Dequeue()();
			}
		}

		public void SendAcksOnly()
		{
			TrafficStatsGameLevel.Sent();
		}

		// The in-process cloud needs no background thread, so there is none to stop.
		public void StopThread()
		{
		}

		internal void Enqueue(Action action)
		{
			incoming.Enqueue(action);
		}

		internal void Clear()
		{
			incoming.Clear();
		}
	}
}
