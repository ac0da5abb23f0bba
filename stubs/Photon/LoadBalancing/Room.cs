// Stand-in for the Photon LoadBalancing client: a room on the in-process Photon cloud, with its players and cached events.
using System.Collections.Generic;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon.LoadBalancing
{
	public class Room
	{
		internal readonly TypedLobby Lobby;
		internal readonly string[] PropertiesListedInLobby;
		readonly List<LoadBalancingClient> players = new List<LoadBalancingClient>();
		readonly List<EventData> cache = new List<EventData>();
		int lastActorNr;

		internal Room(string name, RoomOptions options, TypedLobby lobby)
		{
			Name = name;
			MaxPlayers = options.MaxPlayers;
			Lobby = lobby ?? TypedLobby.Default;
			PropertiesListedInLobby = options.CustomRoomPropertiesForLobby ?? new string[0];
			CustomProperties = new Hashtable();
			SetProperties(options.CustomRoomProperties);
		}

		public string Name { get; private set; }

		public byte MaxPlayers { get; private set; }

		public Hashtable CustomProperties { get; private set; }

		public int PlayerCount
		{
			get { return players.Count; }
		}

		internal bool IsFull
		{
			get { return MaxPlayers != 0 && players.Count >= MaxPlayers; }
		}

		internal void SetProperties(Hashtable properties)
		{
			if (properties == null)
			{
				return;
			}
			foreach (var entry in properties)
			{
				CustomProperties[entry.Key] = entry.Value;
			}
		}

		// Adds the client, queues the cached events for it and returns its actor number.
		internal int Enter(LoadBalancingClient client)
		{
			players.Add(client);
			foreach (var data in cache)
			{
				client.Receive(data);
			}
			return ++lastActorNr;
		}

		// A leaving player's cached events go with it; an empty room is closed.
		internal void Leave(LoadBalancingClient client)
		{
			players.Remove(client);
			cache.RemoveAll(data => (int)data.Parameters[ParameterCode.ActorNr] == client.LocalPlayer.ID);
			if (players.Count == 0)
			{
				PhotonCloud.RemoveRoom(this);
			}
		}

		internal void RaiseEvent(LoadBalancingClient sender, byte code, object content, bool cached)
		{
			var data = new EventData { Code = code };
			data.Parameters[ParameterCode.ActorNr] = sender.LocalPlayer.ID;
			data.Parameters[ParameterCode.CustomEventContent] = content;
			foreach (var player in players)
			{
				if (player != sender)
				{
					player.Receive(data);
				}
			}
			if (cached)
			{
				cache.Add(data);
			}
		}
	}
}
