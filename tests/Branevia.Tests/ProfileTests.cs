using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Backend;
using Branevia.SuperstarSoccer.AttachableItems;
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

namespace Branevia.Tests
{
	// The profile (load, save, merge, progression, match results), the platform calls and the profile sync over them,
	// social sign-in, and the match set-up the menus hand to the match.
	public class ProfileTests : IDisposable
	{
		const string ProfileKey = "__@SS2016!profile";
		const string SettingsKey = "__@SS2016!settings";

		readonly ProgressionData m_progression = ProgressionData.Instance;
		readonly string m_progressionAsset;

		// Each test starts from an empty scene, a new profile and the shipped progression data, with the match statistics
		// (none counted) that the end-match prizes read.
		public ProfileTests()
		{
			SceneManager.LoadScene("Test");
			EngineLoop.Frame();
			new GameObject("Match").AddComponent<MatchStats>();
			m_progressionAsset = JsonUtility.ToJson(m_progression);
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
			Assert.Equal(150, nextLevelXp);
			Assert.Equal(72 + 38, ProfileFacade.GetTotalCoins());

			// Past the last level the player and the captain stay at the cap with a full bar; each pays the pack of the
			// level reached.
			ProfileFacade.AddXP(CharacterModel.Jake, 100000);
			Assert.Equal(30, ProfileFacade.GetPlayerLevel(out levelXp, out nextLevelXp));
			Assert.Equal(1550, levelXp);
			Assert.Equal(1550, nextLevelXp);
			Assert.Equal(10, ProfileFacade.GetCaptainLevel(CharacterModel.Jake));
			Assert.Equal(72 + 38 + 150 + 150, ProfileFacade.GetTotalCoins());

			// The opponent's captain in a local match gains the XP too.
			ProfileFacade.AddXP(CharacterModel.Steven, 10, CharacterModel.Gumball);
			Assert.Equal(10, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
			Assert.Equal(10, ProfileFacade.GetCaptainXP(CharacterModel.Gumball));
		}

		[Fact]
		public void CaptainsStadiumsAndItemsAreBoughtWithCoins()
		{
			Assert.True(ProfileFacade.HasCaptain(CharacterModel.Jake));
			Assert.False(ProfileFacade.CanUnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			ProfileFacade.AddCoins(2000);
			Assert.True(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Finn));
			Assert.False(ProfileFacade.UnlockCaptain(CharacterModel.Mordecai));
			Assert.Equal(500, ProfileFacade.GetTotalCoins());

			Assert.False(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			ProfileFacade.AddCoins(2000);
			Assert.True(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			Assert.False(ProfileFacade.UnlockStadium(StadiumModel.CNStadium));
			Assert.Equal(0, ProfileFacade.GetTotalCoins());

			// Items: a prerequisite item or player level must be had first; only items had are equipped, one a slot.
			ProfileFacade.AddCoins(1000);
			Assert.False(ProfileFacade.CanUnlockAttachableItem("head_top_hat"));
			Assert.False(ProfileFacade.CanUnlockAttachableItem("head_viking_helmet"));
			Assert.True(ProfileFacade.UnlockAttachableItem(AttachableItemData.GetItem("head_cap")));
			Assert.True(ProfileFacade.CanUnlockAttachableItem("head_top_hat"));
			Assert.True(ProfileFacade.UnlockAttachableItem(AttachableItemData.GetItem("head_party_hat")));
			Assert.True(ProfileFacade.HasRentedItem("head_party_hat"));
			Assert.Equal(850, ProfileFacade.GetTotalCoins());
			ProfileFacade.EquipAttachableItem(CharacterModel.Jake, "head_cap");
			ProfileFacade.EquipAttachableItem(CharacterModel.Jake, "face_sunglasses");
			ProfileFacade.EquipAttachableItem(CharacterModel.Jake, "head_party_hat");
			List<string> equipped = new List<string>();
			ProfileFacade.GetEquippedAttachableItems(CharacterModel.Jake, equipped);
			Assert.Equal(new[] { "head_party_hat" }, equipped);
		}

		[Fact]
		public void FirstCupWinGivesTheStadiumAsAPrizeBesideTheCoins()
		{
			m_progression.PlayerUnlocks.Clear();
			m_progression.CaptainUnlocks.Clear();
			ProfileFacade.AddCoins(2000);
			ProfileFacade.ProcessChampionshipFinished(1, CharacterModel.Jake);
			Assert.True(ProfileFacade.HasStadium(m_progression.ChampionshipFirstWinUnlockableStadium));
			Assert.Equal(2000 + m_progression.ChampionshipFirstPlaceCoins + m_progression.ChampionshipFirstWinEverCoins + m_progression.ChampionshipFirstCaptainWinCoins,
				ProfileFacade.GetTotalCoins());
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
			played(true, 1f, 3, 1, false, 50, 40);
			// Half a match pays half, rounded up.
			played(false, 0.5f, 1, 2, false, 10, 5);
			// Won with no more goals: the opponent left; lost while ahead: the player left.
			played(true, 1f, 1, 1, false, 40, 30);
			played(false, 1f, 2, 1, false, 5, 2);
			Assert.Equal(0, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
			played(false, 1f, 0, 2, true, 25, 15);
			Assert.Equal(25, ProfileFacade.GetCaptainXP(CharacterModel.Steven));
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

		// The backend stand-in (stubs/Backend) on a free loopback port, pointed at by the loaded config while a test runs.
		sealed class Backend : IDisposable
		{
			public readonly Server Server = new Server("http://127.0.0.1:0/api/v10");
			readonly string m_gameRoot;

			public Backend()
			{
				// The caller starts over with no key, and reads the server address from the client config.
				foreach (PlatformCaller caller in Object.FindObjectsOfType<PlatformCaller>())
					Object.DestroyImmediate(caller.gameObject);
				RunUntil(() => ConfigLoader.LoadedConfig != null);
				m_gameRoot = ConfigLoader.LoadedConfig.backend.rootEndpoint;
				ConfigLoader.LoadedConfig.backend.rootEndpoint = Server.Root;
			}

			public void Dispose()
			{
				ConfigLoader.LoadedConfig.backend.rootEndpoint = m_gameRoot;
				Server.Dispose();
			}
		}

		[Fact]
		public void PlatformSyncCreatesTheAccountAndSendsTheRatingAndClubOverSignedCalls()
		{
			GameObject sync = new GameObject("ProfilePlatformSync");
			using (new Backend())
			{
				sync.AddComponent<ProfilePlatformSync>();
				RunUntil(() => ProfilePlatformSync.ConnectionStatus == ConnectionStatus.Online);
				WeekInfo week = ProfilePlatformSync.CurrentWeekClubInfo;
				Assert.InRange(ProfilePlatformSync.ServerTime, week.startTime, week.endTime);

				bool? created = null;
				ProfilePlatformSync.SetPlayerName("Brave Tiger", ok => created = ok);
				RunUntil(() => created != null && !ProfileFacade.IsPendingRatingSend());
				Assert.True(created);
				Assert.Equal("Brave Tiger", ProfileFacade.GetPlayerName(false));
				Assert.Contains("\"PlayerAccountID\":\"" + ProfileFacade.GetPlayerAccountID() + "\"", SavedProfile);

				// A club joined is sent for the week, and a victory counts for it.
				ProfileFacade.ChangeClub(2);
				RunUntil(() => !ProfileFacade.IsPendingClubSend());
				bool? counted = null;
				ProfilePlatformSync.ProcessVictory(ok => counted = ok);
				List<UserInfo> found = null;
				WeekInfo scored = null;
				PlatformFacade.Users.GetUserByUsername("brave tiger", r => found = r.result);
				PlatformFacade.Clubs.GetWeekById(week._id, r => scored = r.result);
				RunUntil(() => scored != null);
				Object.DestroyImmediate(sync);
				Assert.True(counted);
				Assert.Equal(new double[] { 0, 0, 1, 0 }, scored.filteredScores);
				UserInfo user = Assert.Single(found);
				Assert.Equal(ProfileFacade.GetPlayerAccountID(), user._id);
				Assert.Equal(2, user.clubs.Last().club);
				// The local rating, unsent at first, was sent and kept over the new account's (1500 on the stand-in).
				Assert.Equal(1000, user.rating);
				Assert.Equal(1000, ProfileFacade.GetPlayerRankedRating());
			}
		}

		[Fact]
		public void PlatformCallsRetryServerFailuresAndStaleKeysAndReportErrors()
		{
			using (Backend server = new Backend())
			using (HttpListener failing = new HttpListener())
			{
				AddUserResult added = null, again = null;
				PlatformFacade.Users.AddUser("Brave Tiger", r => added = r);
				PlatformFacade.Users.AddUser("Brave Tiger", r => again = r);
				RunUntil(() => again != null);
				// A taken name is refused.
				Assert.False(again.Success);

				// A server that fails the call (HTTP 503), which the stand-in never does: the caller goes offline and tries
				// again a second later, here at the stand-in.
				TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
				probe.Start();
				string failingRoot = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
				probe.Stop();
				failing.Prefixes.Add(failingRoot);
				failing.Start();
				failing.GetContextAsync().ContinueWith(call => { call.Result.Response.StatusCode = 503; call.Result.Response.Close(); });
				ConfigLoader.LoadedConfig.backend.rootEndpoint = failingRoot + "api/v10";
				GetUserByIdResult answer = null;
				PlatformCaller.LastCallStatus = ConnectionStatus.Unknown;
				PlatformFacade.Users.GetUserById(added.result._id, r => answer = r);
				RunUntil(() => PlatformCaller.LastCallStatus == ConnectionStatus.Offline);
				float failedAt = Time.time;
				ConfigLoader.LoadedConfig.backend.rootEndpoint = server.Server.Root;
				RunUntil(() => answer != null);
				Assert.True(Time.time - failedAt >= 1f - Time.captureDeltaTime);
				Assert.Equal("Brave Tiger", answer.result.username);
				Assert.Equal(ConnectionStatus.Online, PlatformCaller.LastCallStatus);

				// Another client's call takes a new key; the game's next call, with the stale key, is answered invalid_key
				// and a new key, and made again with it. The caller hears only the result.
				using (HttpClient other = new HttpClient())
					Assert.Contains("\"invalid_key\"", other.GetStringAsync(server.Server.Root + "/0/empty/serverTime").Result);
				List<GetUserByIdResult> answers = new List<GetUserByIdResult>();
				PlatformFacade.Users.GetUserById(added.result._id, answers.Add);
				RunUntil(() => answers.Count > 0);
				EngineLoop.Run(5);
				Assert.True(Assert.Single(answers).Success);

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
