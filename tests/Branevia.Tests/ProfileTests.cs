using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Platform;
using Branevia.SuperstarSoccer.Platform.v10;
using Branevia.SuperstarSoccer.Platform.v10.Call;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Merging;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Profile.Serialization;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.SocialFeatures;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.SocialPlatforms;
using Xunit;
using Object = UnityEngine.Object;
using ProfileSignals = Branevia.SuperstarSoccer.Signals.Profile;
using Unlock = Branevia.SuperstarSoccer.Profile.Model.ProgressionData.LevelUnlockType;

namespace Branevia.Tests
{
	// The profile (load, save, merge, progression, match results), the platform calls and the profile sync over them,
	// social sign-in, and the match set-up the menus hand to the match.
	public class ProfileTests : IDisposable
	{
		const string ProfileKey = "__@SS2016!profile";
		const string SettingsKey = "__@SS2016!settings";
		// The secret the backend shares with PlatformCaller.
		const string CallSecret = "CALL_SIGNING_SECRET";

		readonly ProgressionData m_progression = ProgressionData.Instance;
		readonly string m_progressionAsset;

		// Each test starts from an empty scene and a new profile, with progression data as the asset's inspector would set it.
		public ProfileTests()
		{
			SceneManager.LoadScene("Test");
			EngineLoop.Frame();
			m_progressionAsset = JsonUtility.ToJson(m_progression);
			JsonUtility.FromJsonOverwrite("""
				{
					"MatchWinReward": { "Xp": 40, "Coins": 30 }, "MatchLoseReward": { "Xp": 10, "Coins": 5 },
					"MatchTieReward": { "Xp": 20, "Coins": 12 }, "MatchWinByDisconnectReward": { "Xp": 25, "Coins": 20 },
					"MatchLoseByDisconnectReward": { "Xp": 6, "Coins": 3 }, "LocalGameReward": { "Xp": 15, "Coins": 8 },
					"EndMatchPrizes": [], "XPForNextPlayerLevel": [100, 200, 300], "XPForNextCaptainLevel": [50, 100, 150]
				}
				""", m_progression);
			m_progression.PlayerUnlocks = new List<ProgressionData.UnlockData> { Unlocked(1, Unlock.SmallCoinsPack), Unlocked(2, Unlock.BigCoinsPack) };
			m_progression.CaptainUnlocks = new List<ProgressionData.UnlockData> { Unlocked(1, Unlock.MediumCoinsPack) };
			m_progression.Stadiums = new List<ProgressionData.StadiumData> { new ProgressionData.StadiumData { Stadium = StadiumModel.CNStadium, UnlockPrice = 500 } };
			m_progression.Captains = new List<ProgressionData.CaptainData>
			{
				new ProgressionData.CaptainData { Captain = CharacterModel.Finn, UnlockPrice = 200 },
				new ProgressionData.CaptainData { Captain = CharacterModel.Mordecai, UnlockPrice = 5000 }
			};
			// The game keeps one default profile and default settings per process; tests before this one may have changed them.
			foreach (string cache in new[] { "m_cachedDefaultProfile", "m_cachedDefaultSettings" })
				typeof(SuperstarSoccerProfile).GetField(cache, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			PlayerPrefs.DeleteAll();
			ProfileFacade.Initialize();
			// Loaded again from PlayerPrefs, so the test changes its own copy and not the game's shared default profile.
			ProfileFacade.Initialize();
		}

		public void Dispose()
		{
			JsonUtility.FromJsonOverwrite(m_progressionAsset, m_progression);
			PlayerPrefs.DeleteAll();
		}

		static ProgressionData.UnlockData Unlocked(int level, Unlock unlock) { return new ProgressionData.UnlockData { Level = level, Unlock = unlock }; }

		static string SavedProfile { get { return PlayerPrefs.GetString(ProfileKey); } }

		static void RunUntil(Func<bool> done)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(20);
			while (!done())
			{
				Assert.True(DateTime.UtcNow < end, "timed out");
				EngineLoop.Frame();
				Thread.Sleep(1);
			}
		}

		[Fact]
		public void SavedProfileAndSettingsAreLoadedBackOrStartedAnew()
		{
			Assert.Contains("\"ProfileVersion\":7,", SavedProfile);
			Assert.DoesNotContain("MusicOn", SavedProfile);
			ProfileFacade.SetMusicSettings(false, 0.3f);
			ProfileFacade.SetFirstStart(false);
			ProfileFacade.SaveProfileIfDirty();
			Assert.Contains("\"MusicOn\":false", PlayerPrefs.GetString(SettingsKey));

			PlayerPrefs.SetString(ProfileKey, SavedProfile.Replace("\"Coins\":0,", "\"Coins\":250,"));
			ProfileFacade.Initialize();
			bool musicOn;
			float volume;
			ProfileFacade.GetMusicSettings(out musicOn, out volume);
			Assert.Equal(250, ProfileFacade.GetTotalCoins());
			Assert.False(musicOn);
			Assert.False(ProfileFacade.IsFirstStart());

			// Without saved settings the profile stays and the settings start over.
			PlayerPrefs.DeleteKey(SettingsKey);
			ProfileFacade.Initialize();
			ProfileFacade.GetMusicSettings(out musicOn, out volume);
			Assert.Equal(250, ProfileFacade.GetTotalCoins());
			Assert.True(musicOn);
			Assert.True(ProfileFacade.IsFirstStart());

			// A profile from an older version, or one that can't be read, gives way to a new one, saved at once.
			PlayerPrefs.SetString(ProfileKey, SavedProfile.Replace("\"ProfileVersion\":7,", "\"ProfileVersion\":6,").Replace("\"Coins\":0,", "\"Coins\":250,"));
			ProfileFacade.Initialize();
			Assert.Equal(0, ProfileFacade.GetTotalCoins());
			Assert.Contains("\"ProfileVersion\":7,", SavedProfile);

			PlayerPrefs.SetString(ProfileKey, "{\"ProfileVersion\":7,\"Coins\":250,");
			ProfileFacade.Initialize();
			Assert.Equal(0, ProfileFacade.GetTotalCoins());
			Assert.Contains("\"ProfileVersion\":7,", SavedProfile);
			// Loaded once more, so later changes don't touch the game's shared default profile.
			ProfileFacade.Initialize();
		}

		[Fact]
		public void ProfileSaverSavesAChangedProfileEveryTenSeconds()
		{
			foreach (ProfileSaver other in Object.FindObjectsOfType<ProfileSaver>())
				Object.DestroyImmediate(other.gameObject);
			Time.timeScale = 1f;
			GameObject saver = new GameObject("ProfileSaver");
			saver.AddComponent<ProfileSaver>();
			try
			{
				ProfileFacade.AddCoins(25);
				EngineLoop.Run(540);
				Assert.Contains("\"Coins\":0,", SavedProfile);
				EngineLoop.Run(70);
				Assert.Contains("\"Coins\":25,", SavedProfile);
			}
			finally
			{
				Object.DestroyImmediate(saver);
			}
		}

		[Fact]
		public void MergeKeepsTheProgressOfBothCopies()
		{
			JSONSerializationStrategy json = new JSONSerializationStrategy();
			SuperstarSoccerProfile phone = json.Deserialize<SuperstarSoccerProfile>(SavedProfile);
			SuperstarSoccerProfile tablet = json.Deserialize<SuperstarSoccerProfile>(SavedProfile);
			phone.SavedTimestamp = 10;
			phone.PlayerXP = 500;
			phone.GetCaptainData(CharacterModel.Finn).IsUnlocked = true;
			phone.GetCaptainData(CharacterModel.Jake).CaptainXP = 30;
			phone.AttachableItems.Add("hat");
			phone.HasOnlineAccount = true;
			phone.PlayerAccountID = "u1";
			tablet.SavedTimestamp = 20;
			tablet.Coins = 40;
			tablet.PlayerXP = 200;
			tablet.GetCaptainData(CharacterModel.Jake).CaptainXP = 90;
			tablet.AttachableItems.Add("scarf");
			tablet.HasCompletedOnboarding = true;

			SuperstarSoccerMergeStrategy merger = new SuperstarSoccerMergeStrategy();
			SuperstarSoccerProfile merged = merger.Merge(phone, tablet);
			Assert.Equal(40, merged.Coins);
			Assert.Equal(500, merged.PlayerXP);
			Assert.True(merged.GetCaptainData(CharacterModel.Finn).IsUnlocked);
			Assert.Equal(90, merged.GetCaptainData(CharacterModel.Jake).CaptainXP);
			Assert.Equal(new[] { "hat", "scarf" }, merged.AttachableItems);
			Assert.Equal("u1", merged.PlayerAccountID);
			Assert.True(merged.HasCompletedOnboarding);

			// A copy saved by a newer game version is taken whole.
			tablet.ProfileVersion = 8;
			Assert.Same(tablet, merger.Merge(phone, tablet));
		}

		[Fact]
		public void XpRaisesPlayerAndCaptainLevelsAndPaysTheLevelCoinPacks()
		{
			ProfileFacade.AddXP(CharacterModel.Jake, 60);
			Assert.Equal(1, ProfileFacade.GetCaptainLevel(CharacterModel.Jake));
			Assert.Equal(72, ProfileFacade.GetTotalCoins());

			ProfileFacade.AddXP(CharacterModel.Jake, 50);
			int levelXp, nextLevelXp;
			Assert.Equal(1, ProfileFacade.GetPlayerLevel(out levelXp, out nextLevelXp));
			Assert.Equal(10, levelXp);
			Assert.Equal(200, nextLevelXp);
			Assert.Equal(72 + 38, ProfileFacade.GetTotalCoins());

			// Past the last level the player stays at the cap with a full bar.
			ProfileFacade.AddXP(CharacterModel.Jake, 1000);
			Assert.Equal(2, ProfileFacade.GetPlayerLevel(out levelXp, out nextLevelXp));
			Assert.Equal(200, levelXp);
			Assert.Equal(200, nextLevelXp);
			Assert.Equal(72 + 38 + 150, ProfileFacade.GetTotalCoins());

			// The opponent's captain in a local match gains the XP too.
			ProfileFacade.AddXP(CharacterModel.Steven, 10, CharacterModel.Gumball);
			Assert.Equal(10, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
			Assert.Equal(10, ProfileFacade.GetCaptainXP(CharacterModel.Gumball));
		}

		[Fact]
		public void CaptainsAndStadiumsAreBoughtWithCoinsOnce()
		{
			Assert.True(ProfileFacade.HasCaptain(CharacterModel.Jake));
			Assert.False(ProfileFacade.CanUnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			ProfileFacade.AddCoins(600);
			Assert.True(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Mordecai));
			Assert.Equal(400, ProfileFacade.GetTotalCoins());

			Assert.False(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			ProfileFacade.AddCoins(100);
			Assert.True(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			Assert.False(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			Assert.Equal(0, ProfileFacade.GetTotalCoins());
		}

		[Fact]
		public void MatchResultsPayTheRewardOfTheOutcomeAndAreSavedAtOnce()
		{
			m_progression.PlayerUnlocks.Clear();
			m_progression.CaptainUnlocks.Clear();
			int coins = 0, xp = 0;
			Action<bool, float, int, int, bool, int, int> played = (won, completion, goals, against, local, rewardXp, rewardCoins) =>
			{
				ProfileFacade.ProcessMatchResults(won, completion, goals, against, CharacterModel.Jake, CharacterModel.Steven, local);
				coins += rewardCoins;
				xp += rewardXp;
				Assert.Equal(coins, ProfileFacade.GetTotalCoins());
				Assert.Equal(xp, ProfileFacade.GetPlayerXP());
				Assert.Equal(xp, ProfileFacade.GetCaptainXP(CharacterModel.Jake));
				Assert.Contains("\"Coins\":" + coins + ",", SavedProfile);
			};
			played(true, 1f, 3, 1, false, 40, 30);
			// Half a match pays half, rounded up.
			played(false, 0.5f, 1, 2, false, 5, 3);
			// Won with no more goals: the opponent left; lost while ahead: the player left.
			played(true, 1f, 1, 1, false, 25, 20);
			played(false, 1f, 2, 1, false, 6, 3);
			Assert.Equal(0, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
			played(false, 1f, 0, 2, true, 15, 8);
			Assert.Equal(15, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
		}

		[Fact]
		public void OnlineMatchesUpdateTheEloRatingAndClubVictories()
		{
			ProfileFacade.SetPlayerAccountData("Brave Tiger", 1200, 5, 2, true);
			List<int> clubWins = new List<int>();
			Action<int> onClubWin = clubWins.Add;
			ProfileSignals.OnClubMatchVictory.AddListener(onClubWin);
			try
			{
				// Ranked win against a stronger player: a first-games bonus, and the casual rating follows 70% of the way.
				ProfileFacade.ProcessMatchResults(true, 1f, 2, 0, CharacterModel.Jake, CharacterModel.Steven, false, true, true, 1300);
				Assert.Equal(1294.527, ProfileFacade.GetPlayerRankedRating(), 2);
				Assert.Equal(1206.169, ProfileFacade.GetPlayerCasualRating(), 2);
				Assert.True(ProfileFacade.IsPendingRatingSend());
				Assert.Equal(new[] { 2 }, clubWins);
				Assert.Equal(1, ProfileFacade.GetSeasonClubVictories());

				ProfileFacade.ProcessMatchResults(false, 1f, 0, 1, CharacterModel.Jake, CharacterModel.Steven, false, true, false, 1000);
				Assert.Equal(1093.049, ProfileFacade.GetPlayerCasualRating(), 2);
				Assert.Equal(1294.527, ProfileFacade.GetPlayerRankedRating(), 2);
				Assert.Equal(1, ProfileFacade.GetTotalClubVictories());

				// A loss never takes the rating under 800.
				ProfileFacade.SetPlayerAccountData("Brave Tiger", 810, 5, 2, true);
				ProfileFacade.ProcessMatchResults(false, 1f, 0, 4, CharacterModel.Jake, CharacterModel.Steven, false, true, true, 500);
				Assert.Equal(800, ProfileFacade.GetPlayerRankedRating());
				Assert.Contains("\"OnlineRankedGamesPlayed\":2,", SavedProfile);
			}
			finally
			{
				ProfileSignals.OnClubMatchVictory.RemoveListener(onClubWin);
			}
		}

		// A backend on the loopback that records each call. The answer to a call path and its try is a JSON result,
		// "!<error>" for an error answer, or null for a server failure (HTTP 503).
		sealed class Backend : IDisposable
		{
			public sealed class Call
			{
				public string Method, Hash, Key, Path, Data, GivenKey;
			}

			readonly HttpListener m_listener = new HttpListener();
			readonly List<Call> m_calls = new List<Call>();
			readonly Func<string, int, string> m_answer;
			readonly ClientConfig m_config;
			readonly string m_gameEndpoint;

			public Backend(Func<string, int, string> answer)
			{
				m_answer = answer;
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				int port = ((IPEndPoint)probe.LocalEndpoint).Port;
				probe.Stop();
				m_listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				m_listener.Start();
				Serve();
				// The caller starts over with no key, and reads the server address from the client config.
				foreach (PlatformCaller caller in Object.FindObjectsOfType<PlatformCaller>())
					Object.DestroyImmediate(caller.gameObject);
				RunUntil(() => ConfigLoader.LoadedConfig != null);
				m_config = ConfigLoader.LoadedConfig;
				m_gameEndpoint = m_config.backend.rootEndpoint;
				m_config.backend.rootEndpoint = "http://127.0.0.1:" + port + "/api/v10";
			}

			public Call[] Calls { get { lock (m_calls) return m_calls.ToArray(); } }

			async void Serve()
			{
				while (m_listener.IsListening)
				{
					HttpListenerContext context;
					try
					{
						context = await m_listener.GetContextAsync();
					}
					catch (Exception)
					{
						return;
					}
					string[] parts = context.Request.RawUrl.Substring("/api/v10/".Length).Split('/', 3);
					string form = new StreamReader(context.Request.InputStream).ReadToEnd();
					Call call = new Call { Method = context.Request.HttpMethod, Hash = parts[0], Key = parts[1], Path = parts[2], Data = HttpUtility.ParseQueryString(form)["data"] };
					int tries;
					lock (m_calls)
					{
						m_calls.Add(call);
						tries = m_calls.Count(c => c.Path == call.Path);
					}
					string answer = m_answer(call.Path, tries);
					if (answer != null)
					{
						call.GivenKey = "k" + m_calls.Count;
						answer = "{" + (answer.StartsWith("!") ? "\"status\":\"error\",\"error\":\"" + answer.Substring(1) + "\"" : "\"status\":\"ok\",\"result\":" + answer)
							+ ",\"key\":{\"_id\":\"" + call.GivenKey + "\",\"expirationDate\":\"2030-01-01T00:00:00Z\"}}";
					}
					byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "unavailable");
					context.Response.StatusCode = answer != null ? 200 : 503;
					context.Response.OutputStream.Write(bytes, 0, bytes.Length);
					context.Response.Close();
				}
			}

			// Every call is signed with the shared secret and the key of the last answer.
			public void CheckSignatures()
			{
				string key = "empty";
				foreach (Call call in Calls)
				{
					Assert.Equal(key, call.Key);
					string signed = Uri.UnescapeDataString(call.Path) + "?" + CallSecret + "?" + call.Key;
					Assert.Equal(Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signed))).ToLowerInvariant(), call.Hash);
					key = call.GivenKey ?? key;
				}
			}

			public void Dispose()
			{
				m_config.backend.rootEndpoint = m_gameEndpoint;
				m_listener.Close();
			}
		}

		static string User(int rating)
		{
			return $$"""{"_id":"u42","username":"Brave Tiger","rating":{{rating}},"ranking":7,"clubs":[{"week":"w1","club":1},{"week":"w2","club":3}]}""";
		}

		const string ClubWeeks = """
			{ "previous": { "_id": "w1", "season": 3, "filteredScores": [1, 5, 2], "endTime": "2024-04-29T00:00:00Z" },
			  "current": { "_id": "w2", "season": 4, "filteredScores": [0, 0, 0], "endTime": "2030-05-06T00:00:00Z" } }
			""";

		[Fact]
		public void PlatformSyncCreatesTheAccountAndSendsTheRatingOverSignedCalls()
		{
			GameObject sync = new GameObject("ProfilePlatformSync");
			using (Backend server = new Backend((path, tries) => path switch
			{
				"serverTime" => "\"2024-05-01T12:00:00Z\"",
				"clubs/weeks/previousAndCurrent" => ClubWeeks,
				"users/u42/setRating/1000" => User(1010),
				"games/new" => """{"_id":"g7","region":"eu"}""",
				"games/matchmake/eu/u42/1010/935/1085" => """{"status":"join_room","roomId":"r9"}""",
				_ => User(1234)
			}))
			{
				sync.AddComponent<ProfilePlatformSync>();
				RunUntil(() => ProfilePlatformSync.ConnectionStatus == ConnectionStatus.Online);
				Assert.Equal("w2", ProfilePlatformSync.CurrentWeekClubInfo._id);
				Assert.Equal(2024, ProfilePlatformSync.ServerTime.Year);

				bool? created = null;
				ProfilePlatformSync.SetPlayerName("Brave Tiger", ok => created = ok);
				RunUntil(() => created != null && !ProfileFacade.IsPendingRatingSend());
				Object.DestroyImmediate(sync);
				Assert.True(created);
				Assert.Equal("u42", ProfileFacade.GetPlayerAccountID());
				Assert.Equal("Brave Tiger", ProfileFacade.GetPlayerName(false));
				Assert.Equal(3, ProfileFacade.GetPlayerClubID());
				// The server's rating is taken only once the local one, unsent at first, has been sent.
				Assert.Equal(1010, ProfileFacade.GetPlayerRankedRating());
				Assert.Contains("\"PlayerAccountID\":\"u42\"", SavedProfile);

				// An online game is posted with its data as JSON, then matchmaking asked for, as the matchmaker does.
				AddGameResult added = null;
				MatchmakeResult matched = null;
				PlatformFacade.Games.AddGame("eu", ProfileFacade.GetPlayerAccountID(), ProfileFacade.GetPlayerName(false), "Tiger", r => added = r);
				double rating = ProfileFacade.GetPlayerRankedRating();
				PlatformFacade.Games.Matchmake("eu", ProfileFacade.GetPlayerAccountID(), rating, rating - 75, rating + 75, r => matched = r);
				RunUntil(() => added != null && matched != null);
				Assert.Equal("g7", added.result._id);
				Assert.Equal("r9", matched.result.roomId);
				Assert.Equal(new[] { "GET serverTime", "GET clubs/weeks/previousAndCurrent", "GET users/add/Brave%20Tiger", "GET users/u42", "GET users/u42/setRating/1000",
					"POST games/new", "GET games/matchmake/eu/u42/1010/935/1085" }, server.Calls.Select(c => c.Method + " " + c.Path));
				Assert.Equal("""{"region":"eu","playerId":"u42","playerName":"Brave Tiger","playerSocialName":"Tiger"}""", server.Calls[5].Data);
				server.CheckSignatures();
			}
		}

		[Fact]
		public void PlatformCallsRetryServerFailuresAndStaleKeysAndReportErrors()
		{
			using (Backend server = new Backend((path, tries) => path == "users/a1" && tries == 1 ? null
				: path == "users/b2" && tries == 1 ? "!invalid_key" : path == "users/c3" ? "!invalid_user" : User(1000)))
			{
				GetUserByIdResult answer = null;
				PlatformCaller.LastCallStatus = ConnectionStatus.Unknown;
				PlatformFacade.Users.GetUserById("a1", r => answer = r);
				RunUntil(() => PlatformCaller.LastCallStatus == ConnectionStatus.Offline);
				float failedAt = Time.time;
				RunUntil(() => answer != null);
				Assert.True(Time.time - failedAt >= 1f - Time.frameStep);
				Assert.Equal("Brave Tiger", answer.result.username);
				Assert.Equal(ConnectionStatus.Online, PlatformCaller.LastCallStatus);

				// A stale key is answered with a new one and the call is made again with it; the caller hears only the result.
				List<GetUserByIdResult> answers = new List<GetUserByIdResult>();
				PlatformFacade.Users.GetUserById("b2", answers.Add);
				RunUntil(() => answers.Count > 0);
				EngineLoop.Run(5);
				Assert.True(Assert.Single(answers).Success);
				Assert.Equal(2, server.Calls.Count(c => c.Path == "users/b2"));

				answer = null;
				PlatformFacade.Users.GetUserById("c3", r => answer = r);
				RunUntil(() => answer != null);
				Assert.False(answer.Success);
				Assert.Equal("invalid_user", answer.error);

				// At most ten calls wait; one more is refused at once.
				answers.Clear();
				for (int i = 0; i < 10; i++)
					PlatformFacade.Users.GetUserById("d" + i, answers.Add);
				Assert.Null(PlatformFacade.Users.GetUserById("d10", answers.Add));
				Assert.Equal("call_queue_full", Assert.Single(answers).error);
				RunUntil(() => answers.Count == 11);
				server.CheckSignatures();
			}
		}

		// A sign-in service that accepts when the test says.
		sealed class SignIn : Friend, ISocialPlatform, ILocalUser
		{
			readonly List<Action<bool>> m_waiting = new List<Action<bool>>();
			public readonly IUserProfile[] Friends = { new Friend(), new Friend() };
			public int Attempts;
			public bool authenticated { get; private set; }
			public IUserProfile[] friends { get; private set; }
			public ILocalUser localUser { get { return this; } }

			public void Authenticate(Action<bool> callback) { Attempts++; m_waiting.Add(callback); }

			public void Accept()
			{
				authenticated = true;
				m_waiting.ForEach(callback => callback(true));
			}

			public void LoadFriends(Action<bool> callback) { friends = Friends; callback(true); }

			public void ShowAchievementsUI() { }
		}

		class Friend : IUserProfile
		{
			public string userName { get { return "Tiger"; } }
			public string id { get { return "p1"; } }
			public UserState state { get { return UserState.Online; } }
		}

		[Fact]
		public void SocialSignInAnswersEveryWaitingCallerAndLoadsTheFriends()
		{
			ISocialPlatform platform = Social.Active;
			SocialManager.EAuthenticationStatus status = SocialManager.AuthenticationStatus;
			SignIn service = new SignIn();
			Social.Active = service;
			try
			{
				List<string> answers = new List<string>();
				SocialManager.Instance.Authenticate(ok => answers.Add("first " + ok));
				SocialManager.Instance.Authenticate(ok => answers.Add("second " + ok));
				Assert.Empty(answers);
				service.Accept();
				Assert.Equal(new[] { "first True", "second True" }, answers);
				Assert.Equal(SocialManager.EAuthenticationStatus.Authenticated, SocialManager.AuthenticationStatus);
				Assert.Same(service.Friends, SocialManager.FriendsList);
				Assert.True(SocialManager.Instance.FriendsListReady);

				// Once signed in, a caller is answered at once without signing in again.
				SocialManager.Instance.Authenticate(ok => answers.Add("again " + ok));
				Assert.Equal("again True", answers.Last());
				Assert.Equal(2, service.Attempts);
			}
			finally
			{
				Social.Active = platform;
				SocialManager.AuthenticationStatus = status;
			}
		}

		[Fact]
		public void MatchSetUpInTheMenusReachesTheMatchInfo()
		{
			ProfileFacade.AddXP(CharacterModel.Jake, 60);
			try
			{
				GameFlowFacade.LastFlowType = EFlowType.QuickMatch;
				GameFlowFacade.SetTeamControl(FieldSide.Left, TeamControl.LocalPlayer);
				GameFlowFacade.SetTeamControl(FieldSide.Right, TeamControl.AI);
				GameFlowFacade.SetTeamFormation(FieldSide.Left, new TeamFormation(CharacterModel.Jake));
				GameFlowFacade.SetCharacterModel(FieldSide.Right, TeamPosition.Captain, CharacterModel.Steven);
				GameFlowFacade.SetStadium(StadiumModel.Clarence, false);
				GameFlowFacade.SetPlayerInfo(FieldSide.Left, "Brave Tiger", 1200, 2, 3, 7);
				MatchInfo info = GameFlowFacade.GetMatchInfo();
				Assert.Equal(CharacterModel.Jake, info.LeftTeam.Captain);
				Assert.Equal(1, info.LeftTeam.Formation.CaptainLevel);
				Assert.Equal(CharacterModel.Steven, info.RightTeam.Captain);
				Assert.Equal(0, info.RightTeam.Formation.CaptainLevel);
				Assert.Equal(StadiumModel.Clarence, info.Stadium);
				Assert.Equal("Brave Tiger", info.LeftPlayer.Name);
				Assert.True(GameFlowFacade.IsExhibitionMatch);
				Assert.False(GameFlowFacade.IsRemoteMultiplayer);

				// Online, the player's own team takes the side the matchmaking gave, beside the remote team.
				GameFlowFacade.LastFlowType = EFlowType.OnlineRanked;
				GameFlowFacade.SetTeamControl(FieldSide.Mine, TeamControl.LocalPlayer);
				GameFlowFacade.SetTeamFormation(FieldSide.Mine, new TeamFormation(CharacterModel.Finn));
				GameFlowFacade.SetLocalTeam(FieldSide.Right);
				GameFlowFacade.SetTeamControl(FieldSide.Left, TeamControl.RemotePlayer);
				GameFlowFacade.SetTeamFormation(FieldSide.Left, new TeamFormation(CharacterModel.Gumball));
				info = GameFlowFacade.GetMatchInfo();
				Assert.Equal(CharacterModel.Gumball, info.LeftTeam.Captain);
				Assert.Equal(CharacterModel.Finn, info.RightTeam.Captain);
				Assert.Same(info.MyTeam, info.RightTeam);
				Assert.True(GameFlowFacade.IsRemoteMultiplayer);
			}
			finally
			{
				GameFlowFacade.LastFlowType = EFlowType.None;
			}
		}
	}
}
