// Stand-in for the game's backend, the platform server that PlatformCaller calls (users, clubs, games, names, server
// time): an HTTP server on 127.0.0.1 that keeps its state in memory and computes each answer from it, in the envelope
// PlatformCaller reads (status, result or error, the next key). Calls come as <root>/<signature>/<key>/<call>.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Backend
{
	public sealed class Server : IDisposable
	{
		// The secret PlatformCaller signs each call with, beside the call and its key.
		const string CallSecret = "CALL_SIGNING_SECRET";
		// The clubs a player can join (the game's EPlayerClub).
		const int Clubs = 4;
		// Club weeks run Monday to Monday (UTC); week 0 is the one starting here.
		static readonly DateTime s_firstWeek = new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		// A posted game is listed for this long after it is posted or renewed.
		static readonly TimeSpan s_gameLife = TimeSpan.FromSeconds(30);
		static readonly string[] s_nameWords = { "Brave", "Swift", "Lucky", "Mighty", "Tiger", "Falcon", "Comet", "Otter" };

		sealed class User
		{
			public string Id, Name;
			public double Rating = 1500;
			public DateTime UpdateTime = DateTime.UtcNow;
			// The club joined in each week, oldest first: a player stays in a club until joining another.
			public readonly SortedDictionary<int, int> Clubs = new SortedDictionary<int, int>();
			public List<string> Friends = new List<string>();
		}

		// A player waiting for a match in a region, with the ratings it accepts; Room once another player was sent to it.
		sealed class Seeker
		{
			public string Region, User, Room;
			public double Min, Max;
		}

		sealed class Refusal : Exception
		{
			public Refusal(string p_error) : base(p_error) { }
		}

		readonly HttpListener m_listener = new HttpListener();
		readonly string m_path;
		readonly Dictionary<string, User> m_users = new Dictionary<string, User>();
		// The victories of each club in each week.
		readonly Dictionary<int, double[]> m_scores = new Dictionary<int, double[]>();
		readonly Dictionary<string, Dictionary<string, string>> m_games = new Dictionary<string, Dictionary<string, string>>();
		readonly Dictionary<string, DateTime> m_gameEnds = new Dictionary<string, DateTime>();
		readonly List<Seeker> m_seekers = new List<Seeker>();
		readonly Random m_random = new Random();
		// PlatformCaller signs its first call with "empty"; each answer hands out the key for the next call.
		string m_key = "empty";

		public readonly string Root;

		/// <summary>Serves the root (http://127.0.0.1:PORT/PATH) on 127.0.0.1; port 0 takes a free port.</summary>
		public Server(string p_root)
		{
			Uri root = new Uri(p_root);
			int port = root.Port;
			if (port == 0)
			{
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
			}
			m_path = root.AbsolutePath.TrimEnd('/') + "/";
			Root = "http://127.0.0.1:" + port + m_path.TrimEnd('/');
			m_listener.Prefixes.Add("http://127.0.0.1:" + port + m_path);
			m_listener.Start();
			new Thread(Serve) { IsBackground = true }.Start();
		}

		public void Dispose()
		{
			m_listener.Close();
		}

		// One call at a time, so the state needs no lock.
		void Serve()
		{
			while (true)
			{
				HttpListenerContext context;
				try
				{
					context = m_listener.GetContext();
				}
				catch (Exception)
				{
					return;
				}
				string answer;
				try
				{
					string[] parts = context.Request.RawUrl.Substring(m_path.Length).Split('/', 3);
					string call = Uri.UnescapeDataString(parts[2]);
					string data = context.Request.HttpMethod == "POST" ? HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd())["data"] : null;
					if (parts[1] != m_key || parts[0] != Hash(call, parts[1]))
						throw new Refusal("invalid_key");
					answer = Envelope("ok", null, Answer(call.Split('/'), data));
				}
				catch (Refusal refusal)
				{
					answer = Envelope("error", refusal.Message, null);
				}
				catch (Exception)
				{
					answer = Envelope("error", "invalid_call", null);
				}
				byte[] body = Encoding.UTF8.GetBytes(answer);
				context.Response.ContentType = "application/json";
				try
				{
					context.Response.OutputStream.Write(body, 0, body.Length);
					context.Response.Close();
				}
				catch (Exception)
				{
					// The client is gone, or the server stopped.
				}
			}
		}

		// PlatformCaller's signature: MD5 of the unescaped call, the secret and the key, in lower-case hex.
		static string Hash(string p_call, string p_key)
		{
			return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(p_call + "?" + CallSecret + "?" + p_key)));
		}

		string Envelope(string p_status, string p_error, object p_result)
		{
			m_key = Guid.NewGuid().ToString("N");
			return JsonSerializer.Serialize(new { status = p_status, error = p_error, result = p_result, key = new { _id = m_key, expirationDate = DateTime.UtcNow.AddHours(1) } });
		}

		object Answer(string[] p_call, string p_data)
		{
			switch (p_call[0])
			{
				case "serverTime":
					return DateTime.UtcNow;
				case "users":
					return Users(p_call, p_data);
				case "clubs":
					return p_call[1] == "weeks" ? Weeks(p_call[2]) : Club(p_call);
				case "games":
					return Games(p_call, p_data);
				case "names":
					return Names(p_call[1], p_data);
			}
			throw new Refusal("invalid_call");
		}

		object Users(string[] p_call, string p_data)
		{
			if (p_call[1] == "add")
			{
				if (Taken(p_call[2]))
					throw new Refusal("username_taken");
				User added = new User { Id = Guid.NewGuid().ToString("N"), Name = p_call[2] };
				m_users.Add(added.Id, added);
				return Info(added);
			}
			if (p_call[1] == "find")
				return m_users.Values.Where(u => Same(u.Name, p_call[2])).Select(Info).ToList();
			User user = FindUser(p_call[1]);
			switch (p_call.Length > 2 ? p_call[2] : "")
			{
				case "":
					return Info(user);
				case "setRating":
					user.Rating = Number(p_call[3]);
					user.UpdateTime = DateTime.UtcNow;
					return Info(user);
				case "setFriendsList":
					user.Friends = Strings(p_data ?? p_call[3]);
					return null;
				case "updateFriendsList":
					Dictionary<string, List<string>> change = p_data != null ? JsonSerializer.Deserialize<Dictionary<string, List<string>>>(p_data)
						: new Dictionary<string, List<string>> { { "friendsToAdd", Strings(p_call[3]) }, { "friendsToRemove", Strings(p_call[4]) } };
					user.Friends = user.Friends.Except(change["friendsToRemove"]).Union(change["friendsToAdd"]).ToList();
					return null;
				case "updateRank":
					return null;
			}
			throw new Refusal("invalid_call");
		}

		User FindUser(string p_id)
		{
			User user;
			if (!m_users.TryGetValue(p_id, out user))
				throw new Refusal("invalid_user");
			return user;
		}

		bool Taken(string p_name)
		{
			return m_users.Values.Any(u => Same(u.Name, p_name));
		}

		static bool Same(string p_name, string p_other)
		{
			return string.Equals(p_name, p_other, StringComparison.OrdinalIgnoreCase);
		}

		// The ranking is the place among all users by rating.
		object Info(User p_user)
		{
			return new
			{
				_id = p_user.Id, username = p_user.Name, rating = p_user.Rating, ranking = 1 + m_users.Values.Count(u => u.Rating > p_user.Rating),
				clubs = p_user.Clubs.Select(c => new { week = WeekId(c.Key), club = c.Value }), updateTime = p_user.UpdateTime
			};
		}

		static int CurrentWeek()
		{
			return (int)Math.Floor((DateTime.UtcNow - s_firstWeek).TotalDays / 7);
		}

		static string WeekId(int p_week)
		{
			return "w" + p_week;
		}

		// A week that has begun, by its id.
		static int Week(string p_id)
		{
			int week;
			if (!p_id.StartsWith("w") || !int.TryParse(p_id.Substring(1), out week) || week > CurrentWeek())
				throw new Refusal("invalid_week");
			return week;
		}

		object Weeks(string p_which)
		{
			int current = CurrentWeek();
			switch (p_which)
			{
				case "current":
					return WeekInfo(current);
				case "previous":
					return WeekInfo(current - 1);
				case "previousAndCurrent":
					return new { previous = WeekInfo(current - 1), current = WeekInfo(current) };
			}
			return WeekInfo(Week(p_which));
		}

		object WeekInfo(int p_week)
		{
			double[] scores = Scores(p_week);
			DateTime start = s_firstWeek.AddDays(7 * p_week);
			return new { _id = WeekId(p_week), startTime = start, endTime = start.AddDays(7), filteredScores = scores, totalPoints = scores.Sum(), season = p_week };
		}

		double[] Scores(int p_week)
		{
			double[] scores;
			if (!m_scores.TryGetValue(p_week, out scores))
				m_scores.Add(p_week, scores = new double[Clubs]);
			return scores;
		}

		// clubs/setClub/<user>/<week>/<club> and clubs/addVictory/<user>/<week>: a victory counts for the club the user is in that week.
		object Club(string[] p_call)
		{
			User user = FindUser(p_call[2]);
			int week = Week(p_call[3]);
			if (p_call[1] == "setClub")
			{
				int club = int.Parse(p_call[4]);
				if (club < 0 || club >= Clubs)
					throw new Refusal("invalid_club");
				user.Clubs[week] = club;
				return null;
			}
			if (p_call[1] != "addVictory")
				throw new Refusal("invalid_call");
			if (!user.Clubs.Keys.Any(w => w <= week))
				throw new Refusal("no_club");
			Scores(week)[user.Clubs.Last(c => c.Key <= week).Value]++;
			return null;
		}

		object Games(string[] p_call, string p_data)
		{
			DateTime now = DateTime.UtcNow;
			IEnumerable<Dictionary<string, string>> listed = m_games.Values.Where(g => m_gameEnds[g["_id"]] > now);
			switch (p_call[1])
			{
				case "new":
					Dictionary<string, string> posted = JsonSerializer.Deserialize<Dictionary<string, string>>(p_data);
					Dictionary<string, string> game = new Dictionary<string, string>
					{
						{ "_id", Guid.NewGuid().ToString("N") }, { "region", posted["region"] }, { "playerId", posted["playerId"] },
						{ "playerName", posted["playerName"] }, { "playerSocialName", posted["playerSocialName"] }
					};
					m_games.Add(game["_id"], game);
					m_gameEnds[game["_id"]] = now + s_gameLife;
					return game;
				case "findByPlayerList":
					List<string> players = Strings(p_data ?? p_call[2]);
					return listed.Where(g => players.Contains(g["playerId"])).ToList();
				case "findForPlayerFriends":
					User user = FindUser(p_call[2]);
					return listed.Where(g => user.Friends.Contains(g["playerId"])).ToList();
				case "matchmake":
					return Matchmake(p_call[2], p_call[3], Number(p_call[5]), Number(p_call[6]));
				case "clearMatchmaking":
					m_seekers.RemoveAll(s => s.Region == p_call[2] && s.User == p_call[3]);
					return null;
			}
			Dictionary<string, string> found = listed.FirstOrDefault(g => g["_id"] == p_call[1]);
			if (found == null)
				throw new Refusal("invalid_game");
			switch (p_call.Length > 2 ? p_call[2] : "")
			{
				case "":
					return found;
				case "remove":
					m_games.Remove(p_call[1]);
					return null;
				case "renew":
					m_gameEnds[p_call[1]] = now + s_gameLife;
					return null;
			}
			throw new Refusal("invalid_call");
		}

		// A player is paired with one waiting in the same region whose rating window meets its own, and is sent to
		// join a new room; the waiting player is told to create that room when it asks next. With no such player, it waits.
		object Matchmake(string p_region, string p_user, double p_min, double p_max)
		{
			Seeker seeker = m_seekers.Find(s => s.Region == p_region && s.User == p_user);
			if (seeker != null && seeker.Room != null)
			{
				m_seekers.Remove(seeker);
				return new { status = "create_room", roomId = seeker.Room };
			}
			if (seeker == null)
				m_seekers.Add(seeker = new Seeker { Region = p_region, User = p_user });
			seeker.Min = p_min;
			seeker.Max = p_max;
			Seeker other = m_seekers.Find(s => s != seeker && s.Room == null && s.Region == p_region && s.Min <= p_max && p_min <= s.Max);
			if (other == null)
				return new { status = "wait", roomId = (string)null };
			m_seekers.Remove(seeker);
			other.Room = "@" + Guid.NewGuid().ToString("N");
			return new { status = "join_room", roomId = other.Room };
		}

		object Names(string p_call, string p_data)
		{
			List<string> names = p_call == "random" ? (from first in s_nameWords from second in s_nameWords where first != second select first + " " + second).ToList()
				: p_call == "getAvailableName" ? Strings(p_data) : null;
			if (names == null)
				throw new Refusal("invalid_call");
			names.RemoveAll(Taken);
			if (names.Count == 0)
				throw new Refusal("no_names_available");
			return p_call == "random" ? names[m_random.Next(names.Count)] : names[0];
		}

		// A rating in the path, written with the client's culture (so maybe with a decimal comma).
		static double Number(string p_text)
		{
			return double.Parse(p_text.Replace(',', '.'), CultureInfo.InvariantCulture);
		}

		static List<string> Strings(string p_json)
		{
			return JsonSerializer.Deserialize<List<string>>(p_json);
		}
	}
}
