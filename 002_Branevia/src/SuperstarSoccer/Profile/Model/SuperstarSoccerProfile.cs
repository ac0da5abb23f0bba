/*
 * Defines the serializable save profile: currency, XP, team setups, online and club state, owned
 * captains, stadiums and items, and per-captain and per-stadium stats. Static helpers convert
 * between DateTime and an int count of seconds after a fixed epoch, which is the form used for
 * saved timestamps. The default profile and default local settings are built lazily once and the
 * same instances are returned afterwards. The captain and stats lookups append a blank entry when
 * none exists, so they never return null, and each call may grow the lists.
 */
using System;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Model
{
	[Serializable]
	public class SuperstarSoccerProfile
	{
		/// <summary>
		/// DefaultProfile stamps this value into ProfileVersion.
		/// </summary>
		public const int CurrentProfileVersion = 7;

		public int ProfileVersion;
		public int SavedTimestamp;
		public int Coins;
		public int PlayerXP;
		public SinglePlayerChampionshipModel CurrentChampionship;
		public TeamFormation DefaultLeftTeam;
		public TeamFormation DefaultRightTeam;
		public TeamFormation DefaultAITeam;

		/* for online */
		public bool HasOnlineAccount;
		public string PlayerAccountID;
		public double PlayerCasualRating;
		public int OnlineCasualGamesPlayed;
		public int OnlineRankedGamesPlayed;
		public bool PendingRatingToSend;
		public bool PendingClubToSend;
		public int TotalClubVictories;
		public int SeasonClubVictories;
		public int LastSeasonClubChanged;
		public int LastSeasonFinishChecked;
		public string PlayerName;

		/* not serialized */
		[NonSerialized]
		public LocalSettingsData LocalSettings;

		/* Captain stuff */
		public List<CaptainData> Captains = new List<CaptainData>();

		/* Stadiums */
		public List<StadiumModel> Stadiums = new List<StadiumModel>();

		/* Attachable items */
		public List<string> AttachableItems = new List<string>();
		public List<RentableItemData> RentedItems = new List<RentableItemData>();
		public List<string> RecentlyObtainedItems = new List<string>();

		/* Stats */
		public List<CaptainStats> PerCaptainStats = new List<CaptainStats>();
		public List<StadiumStats> PerStadiumStats = new List<StadiumStats>();
		public MiscelaneousStats MiscStats = new MiscelaneousStats();

		/* for Sync */
		public double PlayerRating = -1.0;
		/// <summary>
		/// A value of -1 means no value yet; DefaultProfile replaces only PlayerRating.
		/// </summary>
		public int PlayerRanking = -1;
		public int PlayerClubID = -1;

		public List<AchievementData> Achievements = new List<AchievementData>();

		/* Timestamp functions */
		private static DateTime zeroDate = new DateTime(2001, 1, 1);
		/// <summary>
		/// Converts a count of seconds after zeroDate back to a DateTime; this is the inverse of
		/// DateTimeToTimestamp apart from the dropped fraction of a second.
		/// </summary>
		public static DateTime TimestampToDateTime(int p_timestamp)
		{
			return zeroDate + TimeSpan.FromSeconds(p_timestamp);
		}

		/// <summary>
		/// The cast to int truncates toward zero, so sub-second parts are lost, and dates before
		/// zeroDate give negative values.
		/// </summary>
		public static int DateTimeToTimestamp(DateTime p_dateTime)
		{
			TimeSpan timespan = new TimeSpan(p_dateTime.Ticks - zeroDate.Ticks);
			return (int)timespan.TotalSeconds;
		}

		public void UpdateTimestamp()
		{
			// Uses UtcNow, so saved timestamps do not depend on the device's time zone.
			SavedTimestamp = DateTimeToTimestamp(DateTime.UtcNow);
		}

		private static SuperstarSoccerProfile m_cachedDefaultProfile = null;
		/// <summary>
		/// Built once and cached. Every caller gets the same instance, so changing it changes the
		/// default seen by all later callers.
		/// </summary>
		public static SuperstarSoccerProfile DefaultProfile
		{
			get
			{
				if (m_cachedDefaultProfile == null)
				{
					m_cachedDefaultProfile = new SuperstarSoccerProfile();
					m_cachedDefaultProfile.ProfileVersion = CurrentProfileVersion;
					m_cachedDefaultProfile.Coins = 0;
					m_cachedDefaultProfile.PlayerXP = 0;
					m_cachedDefaultProfile.DefaultLeftTeam = DefaultFormations.GetPlayerDefaultFormation(CharacterModel.Gumball, FieldSide.Left);
					m_cachedDefaultProfile.DefaultRightTeam = DefaultFormations.GetPlayerDefaultFormation(CharacterModel.Steven, FieldSide.Right);
					m_cachedDefaultProfile.DefaultAITeam = DefaultFormations.GetComputerDefaultFormation(CharacterModel.Steven, true);
					m_cachedDefaultProfile.PlayerCasualRating = RatingCalculator.DefaultCasualRating;
					m_cachedDefaultProfile.PlayerRating = RatingCalculator.DefaultRankedRating;
					m_cachedDefaultProfile.CurrentChampionship = null;
					m_cachedDefaultProfile.HasOnlineAccount = false;
					m_cachedDefaultProfile.PendingRatingToSend = true;
					m_cachedDefaultProfile.TotalClubVictories = 0;
					m_cachedDefaultProfile.SeasonClubVictories = 0;

					// GetCaptainData creates entries that are missing, so these calls add the
					// three starting captains to Captains as unlocked.
					m_cachedDefaultProfile.GetCaptainData(CharacterModel.Jake).IsUnlocked = true;
					m_cachedDefaultProfile.GetCaptainData(CharacterModel.Steven).IsUnlocked = true;
					m_cachedDefaultProfile.GetCaptainData(CharacterModel.Gumball).IsUnlocked = true;

                    // These five stadiums start out owned.
                    m_cachedDefaultProfile.Stadiums.Add(StadiumModel.AdventureTime);
                    m_cachedDefaultProfile.Stadiums.Add(StadiumModel.RegularShow);
                    m_cachedDefaultProfile.Stadiums.Add(StadiumModel.Clarence);
                    m_cachedDefaultProfile.Stadiums.Add(StadiumModel.Steven);
                    m_cachedDefaultProfile.Stadiums.Add(StadiumModel.Gumball);
				}

				return m_cachedDefaultProfile;
			}
		}

		private static LocalSettingsData m_cachedDefaultSettings = null;
		/// <summary>
		/// Cached the same way as DefaultProfile.
		/// </summary>
		public static LocalSettingsData DefaultSettings
		{
			get
			{
				if (m_cachedDefaultSettings == null)
				{
					LocalSettingsData settings = new LocalSettingsData();

					settings.IsFirstStart = true;
					settings.HasAcceptedPolicies = false;
					settings.InputScheme = InputSchemeConfig.DefaultPhysical;
					settings.IsLeftHanded = false;
					settings.MusicOn = true;
					settings.EffectsOn = true;
					settings.NarratorOn = true;
					settings.MusicVolume = 1.0f;
					settings.EffectsVolume = 1.0f;
					settings.NarratorVolume = 1.0f;
					// The language is taken from the device's system language when this is first
					// accessed.
					settings.SelectedLanguage = LanguageMapper.GetGameLanguage(Application.systemLanguage);

					m_cachedDefaultSettings = settings;
				}

				return m_cachedDefaultSettings;
			}
		}

		public enum CaptainPortraitOutline
		{
			None,
			Bronze,
			Silver,
			Gold,
		}

		[Serializable]
		public class CaptainData
		{
			public CharacterModel Captain;
			public bool IsUnlocked;
			public int CaptainXP;

			public CaptainPortraitOutline PortraitOutline;

			public int BronzeChampionshipVictories;
			public int SilverChampionshipVictories;
			public int GoldChampionshipVictories;

			public List<string> EquippedAttachableItems = new List<string>();

			/// <summary>
			/// The sum of the three tier counters.
			/// </summary>
			public int TotalChampionshipVictories
			{
				get
				{
					return BronzeChampionshipVictories + SilverChampionshipVictories + GoldChampionshipVictories;
				}
			}
		}

		[Serializable]
		public class RentableItemData
		{
			public string ItemId;
			public int ExpirationDate;
		}

		[Serializable]
		public class CaptainStats
		{
			public CharacterModel Captain;
			public int GamesPlayed;
			public int Victories;
			public int Goals;
			public int LastTimePlayed;
		}

		[Serializable]
		public class StadiumStats
		{
			public StadiumModel Stadium;
			public int GamesPlayed;
			public int Victories;
			public int LastTimePlayed;
		}

		[Serializable]
		public class MiscelaneousStats
		{
			public int OvertimeGoals;
			public int StarBallGoals;
			public int StarBallActivations;
			public int LifetimeGold;
			public int SpecialMoveActivations;
			public int ShotsOnGoal; // (missed or made)
		}

		[Serializable]
		public class AchievementData
		{
			public string ID;
			public double Progress;
		}

		[Serializable]
		public class RegionData
		{
			public string Name;
			public int Ping;

			public RegionData(string p_name, int p_ping)
			{
				Name = p_name;
				Ping = p_ping;
			}
		}

		[Serializable]
		public class LocalSettingsData
		{
			public List<RegionData> Regions = new List<RegionData>();

			public bool IsFirstStart;
			public bool HasAcceptedPolicies;
			public InputSchemeConfig InputScheme;
			public bool IsLeftHanded;
			public bool MusicOn;
			public bool EffectsOn;
			public bool NarratorOn;
			public float MusicVolume;
			public float EffectsVolume;
			public float NarratorVolume;
			public string SelectedLanguage;
		}
		public bool HasCompletedOnboarding;

		/// <summary>
		/// Find-or-create: a captain with no stats gets a zeroed entry appended, so reading stats
		/// also records the captain.
		/// </summary>
		public CaptainStats GetCaptainStats(CharacterModel p_captain)
		{
			CaptainStats stats = PerCaptainStats.Find(stat => { return stat.Captain == p_captain; });
			if (stats == null)
			{
				stats = new CaptainStats();
				stats.Captain = p_captain;
				stats.GamesPlayed = 0;
				stats.Goals = 0;
				stats.Victories = 0;

				PerCaptainStats.Add(stats);
			}

			return stats;
		}

		/// <summary>
		/// Find-or-create, the same as GetCaptainStats: a missing stadium gets zeroed stats
		/// appended to PerStadiumStats.
		/// </summary>
		public StadiumStats GetStadiumStats(StadiumModel p_stadium)
		{
			StadiumStats stats = PerStadiumStats.Find(stat => { return stat.Stadium == p_stadium; });
			if (stats == null)
			{
				stats = new StadiumStats();
				stats.Stadium = p_stadium;
				stats.GamesPlayed = 0;
				stats.Victories = 0;

				PerStadiumStats.Add(stats);
			}

			return stats;
		}

		/// <summary>
		/// Returns the first entry for the captain. If there is none, it appends and returns a
		/// locked entry with zero XP and an empty item list.
		/// </summary>
		public CaptainData GetCaptainData(CharacterModel p_captain)
		{
			CaptainData data = null;

			for (int i = 0; i < Captains.Count; i++)
			{
				if (Captains[i].Captain == p_captain)
				{
					data = Captains[i];
					break;
				}
			}

			if (data == null)
			{
				data = new CaptainData();
				data.Captain = p_captain;
				data.IsUnlocked = false;
				data.CaptainXP = 0;
				data.EquippedAttachableItems = new List<string>();

				Captains.Add(data);
			}

			return data;
		}
	}
}
