// Stand-in for the Photon cloud: the name server and region masters, kept in this process for every LoadBalancingClient in it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace ExitGames.Client.Photon.LoadBalancing
{
	internal static class PhotonCloud
	{
		internal static readonly string[] Regions = { "eu", "us" };
		internal static readonly string[] RegionServers = { "127.0.0.1:5055", "127.0.0.1:5055" };

		// The rooms of each region, oldest first.
		static readonly Dictionary<string, List<Room>> rooms = Regions.ToDictionary(region => region, region => new List<Room>());

		internal static int ServerTime
		{
			get { return Environment.TickCount; }
		}

		internal static bool HasRegion(string region)
		{
			return region != null && rooms.ContainsKey(region);
		}

		internal static Room FindRoom(string region, string name)
		{
			return rooms[region].Find(room => room.Name == name);
		}

		internal static Room CreateRoom(string region, string name, RoomOptions options, TypedLobby lobby)
		{
			var room = new Room(name ?? Guid.NewGuid().ToString(), options ?? new RoomOptions(), lobby);
			rooms[region].Add(room);
			return room;
		}

		// The oldest room in the lobby that has space, the wanted size and passes the filter.
		internal static Room FindRandomRoom(string region, byte expectedMaxPlayers, TypedLobby lobby, string sqlFilter)
		{
			return rooms[region].Find(room => !room.IsFull && room.Lobby.Is(lobby)
				&& (expectedMaxPlayers == 0 || room.MaxPlayers == expectedMaxPlayers) && Matches(room, sqlFilter));
		}

		internal static Dictionary<string, Room> ListRooms(string region)
		{
			var list = new Dictionary<string, Room>();
			foreach (var room in rooms[region])
			{
				if (room.Lobby.Is(TypedLobby.Default))
				{
					list[room.Name] = room;
				}
			}
			return list;
		}

		internal static void RemoveRoom(Room room)
		{
			foreach (var list in rooms.Values)
			{
				list.Remove(room);
			}
		}

		// Filters of the form "C0 > 1 AND C1 = 0", over the properties the room lists in the lobby.
		static bool Matches(Room room, string sqlFilter)
		{
			if (string.IsNullOrEmpty(sqlFilter))
			{
				return true;
			}
			foreach (var term in sqlFilter.Split(new[] { " AND " }, StringSplitOptions.None))
			{
				int at = term.IndexOfAny(new[] { '<', '>', '=' });
				string key = term.Substring(0, at).Trim();
				double wanted = double.Parse(term.Substring(at + 1), CultureInfo.InvariantCulture);
				object value;
				if (Array.IndexOf(room.PropertiesListedInLobby, key) < 0 || !room.CustomProperties.TryGetValue(key, out value))
				{
					return false;
				}
				double actual = Convert.ToDouble(value, CultureInfo.InvariantCulture);
				if (term[at] == '<' ? actual >= wanted : term[at] == '>' ? actual <= wanted : actual != wanted)
				{
					return false;
				}
			}
			return true;
		}
	}
}
