/*
 * Holds progression balance data, loaded as a Unity asset from Resources and shared through a
 * static accessor. It turns cumulative XP into a level by walking a per-level XP curve, lists what
 * a player or captain unlocks at a given level, and maps unlocked attachable slots to item IDs
 * from two lookup lists. It also lists the reward kinds earned in a championship, picks and scales
 * the base reward for a finished match, and sums stat-driven prizes. Callers pass in lists for the
 * methods to fill, and lookups return null, None or -1 when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Branevia.Utilities;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Profile.Model
{
	/// <summary>
	/// CreateAssetMenu lets the editor create instances of this asset; Instance loads the one named
	/// ProgressionData from a Resources folder.
	/// </summary>
	[CreateAssetMenu]
	public class ProgressionData : ScriptableObject
	{
		/* Stadia */
		[Header("Stadium Data")]
		public List<StadiumData> Stadiums;

		/* Captains to unlock */
		[Header("Captain Data")]
		public List<CaptainData> Captains;


		/* End of Match rewards */
		[Header("End Match Rewards")]
		public Reward MatchWinReward;
		/// <summary>
		/// These Reward fields are templates: GetMatchBaseReward deep-copies the chosen one before
		/// scaling, so the asset values stay as authored.
		/// </summary>
		public Reward MatchLoseReward;
		public Reward MatchTieReward;
		public Reward MatchWinByDisconnectReward;
		public Reward MatchLoseByDisconnectReward;
		public Reward LocalGameReward;
		/// <summary>
		/// Each prize is multiplied by the team's value for its StatType, and the results are
		/// summed in GetMatchPrizesReward.
		/// </summary>
		public List<EndMatchPrize> EndMatchPrizes;
		/// <summary>
		/// Each entry pairs a level with one unlock, and several entries may share a level. The
		/// order of the GenericAttachableItem entries decides which GenericAttachableItemIds
		/// element each entry grants.
		/// </summary>
		public List<UnlockData> PlayerUnlocks;
		public List<UnlockData> CaptainUnlocks;

		// XP Curves
		[Header("XP Curves")]
		public List<int> XPForNextPlayerLevel = new List<int>();
		/// <summary>
		/// Entry i is the XP needed inside level i to reach level i+1, not a running total, and the
		/// top level is Count - 1. E.g. with [10, 20, 30], 25 XP is level 1 with 15 of 20 earned.
		/// </summary>
		public List<int> XPForNextCaptainLevel = new List<int>();

		// Unlockables
		[Header("Level Unlocks")]
		public int SmallCoinsPackSize = 38;
		public int MediumCoinsPackSize = 72;
		public int BigCoinsPackSize = 150;

		// Items
		[Header("Attachable Item Prizes")]
		public List<string> GenericAttachableItemIds = new List<string>();
		/// <summary>
		/// Looked up by captain in GetUnlocks and GetAttachableUnlockLevel; GetUnlocks grants only
		/// the first entry found for a captain.
		/// </summary>
		public List<CaptainAttachableData> CaptainExclusiveAttachableItemIds = new List<CaptainAttachableData>();

		// Championship rewards
		[Header("Championship Rewards (if more than one applies, rewards are summed up)")]
		public int ChampionshipFirstPlaceCoins = 300;
		public int ChampionshipFirstPlaceXP = 300;

		[Space(5.0f)]
		public int ChampionshipSecondPlaceCoins = 200;
		public int ChampionshipSecondPlaceXP = 200;

		[Space(5.0f)]
		public int ChampionshipThirdPlaceCoins = 100;
		public int ChampionshipThirdPlaceXP = 100;

		[Space(8.0f)]
		public int ChampionshipFirstWinEverCoins = 500;
		public int ChampionshipFirstWinEverXP = 500;
		public StadiumModel ChampionshipFirstWinUnlockableStadium = StadiumModel.CNStadium;

		[Space(5.0f)]
		public int ChampionshipFirstCaptainWinCoins = 400;
		public int ChampionshipFirstCaptainWinXP = 400;
		public List<CaptainAttachableData> ChampionshipFirstCaptainWinItemIds = new List<CaptainAttachableData>();

		[Header("Club Rewards")]
		public int ClubPlayerGamesPerPack = 5;
		public int ClubPlayerMaxPacks = 3;
		public int ClubPlayerCoinPack = 1000;
		public int ClubGlobalCoinPack = 1000;

		private static ProgressionData m_instance = null;
		/// <summary>
		/// Lazily loaded and cached; if the asset is missing, Resources.Load returns null and each
		/// later access tries the load again.
		/// </summary>
		public static ProgressionData Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = Resources.Load<ProgressionData>("ProgressionData");
				}
				return m_instance;
			}
		}

		/// <summary>
		/// With N curve entries the top level is N - 1, which is what GetLevelForXP returns once XP
		/// passes every entry.
		/// </summary>
		public int MaxPlayerLevel { get { return XPForNextPlayerLevel.Count - 1; } }
		public int MaxCaptainLevel { get { return XPForNextCaptainLevel.Count - 1; } }

		/// <summary>
		/// Walks the curve, subtracting each level's requirement from the remaining XP; the first
		/// requirement the remainder cannot meet marks the current level. p_levelXp is the XP
		/// earned inside that level and p_nextLevelXp is what that level requires, which gives
		/// progress within the level.
		/// </summary>
		private int GetLevelForXP(int p_xp, List<int> p_xpCurve, out int p_levelXp, out int p_nextLevelXp)
		{
			int playerLevel = p_xp;
			for (int i = 0; i < p_xpCurve.Count; i++)
			{
				if (playerLevel < p_xpCurve[i]) // our xp is lower than the i-th requirement, we must be at the i-th level.
				{
					// we are in the i-th level
                    p_levelXp = playerLevel; // lvlXp is between point 0 and p_xpCurve[i]. e.g. p_xp = 15 -> lvlXp = 15
					p_nextLevelXp = p_xpCurve[i]; // e.g. p_xp = 15 -> nextLvlXp = 20
					return i; // Return i-th index (i-th level)
				}

				// Remaining XP carries into the next level. E.g. with curve [10, 20] and 35 XP,
				// the remainder goes 35, 25, 5, both entries are passed, and the cap branch below
				// runs.
				playerLevel -= p_xpCurve[i];
			}

			// If the level is higher than the listed for the next player level, we return the last listed level
			int maxLevel = p_xpCurve.Count - 1;
			// At the cap both outputs get the same value, so in-level progress reads as full. This
			// index needs at least two curve entries.
			p_levelXp = p_xpCurve[maxLevel - 1]; // Level cap
			p_nextLevelXp = p_levelXp; // we don't want to reduce the player current xp.
			return maxLevel;
		}

		/// <summary>
		/// The player and captain lookups differ only in which curve they pass; the one-argument
		/// overloads discard the in-level XP values.
		/// </summary>
		public int GetPlayerLevelForXP(int p_xp, out int p_levelXp, out int p_nextLevelXp)
		{
			return GetLevelForXP(p_xp, XPForNextPlayerLevel, out p_levelXp, out p_nextLevelXp);
		}

		public int GetPlayerLevelForXP(int p_xp)
		{
			int lvlXp;
			int nextLvlXp;
			return GetPlayerLevelForXP(p_xp, out lvlXp, out nextLvlXp);
		}
		
		public int GetCaptainLevelForXP(int p_xp, out int p_levelXp, out int p_nextLevelXp)
		{
			return GetLevelForXP(p_xp, XPForNextCaptainLevel, out p_levelXp, out p_nextLevelXp);
		}

		public int GetCaptainLevelForXP(int p_xp)
		{
			int lvlXp;
			int nextLvlXp;
			return GetCaptainLevelForXP(p_xp, out lvlXp, out nextLvlXp);
		}

		/// <summary>
		/// Scans every entry for an exact level match and appends its unlock type; either output
		/// list may be null to skip it. Only attachable entries add to the ID list (a null ID when
		/// none is configured), so the IDs line up with the attachable unlocks in order, not with
		/// p_outUnlocks.
		/// </summary>
		private void GetUnlocks(int p_level, CharacterModel p_captain, List<UnlockData> p_unlockData, List<LevelUnlockType> p_outUnlocks, List<string> p_outUnlockedAttachableItemIDs)
		{
			for (int i = 0; i < p_unlockData.Count; i++)
			{
				int genericItemsPassed = 0;

				if (p_unlockData[i].Level == p_level)
				{
					if (p_outUnlocks != null)
					{
						p_outUnlocks.Add(p_unlockData[i].Unlock);
					}

					if (p_outUnlockedAttachableItemIDs != null)
					{
						if (p_unlockData[i].Unlock == LevelUnlockType.GenericAttachableItem)
						{
							// Generic items are assigned by position: the count of
							// GenericAttachableItem entries before this one, at any level, is the
							// index into GenericAttachableItemIds. E.g. the third such entry in
							// the list grants GenericAttachableItemIds[2].
							for (int j = 0; j < i; j++)
							{
								if (p_unlockData[j].Unlock == LevelUnlockType.GenericAttachableItem)
								{
									genericItemsPassed++;
								}
							}

							if (genericItemsPassed < GenericAttachableItemIds.Count)
							{
								p_outUnlockedAttachableItemIDs.Add(GenericAttachableItemIds[genericItemsPassed]);
							}
							else
							{
								Debug.LogWarningFormat("[ProgressionData::GetUnlocks] No generic unlockable found for index {0}", genericItemsPassed);
								// A null is still added so there is one ID per attachable unlock
								// even when the ID list is too short.
								p_outUnlockedAttachableItemIDs.Add(null);
							}
						}
						else if (p_unlockData[i].Unlock == LevelUnlockType.ExclusiveAttachableItem)
						{
							bool found = false;
							// Exclusive items depend on the captain, not on position. Player
							// unlocks pass CharacterModel.None, so they only match an entry whose
							// Captain is None.
							for (int j = 0; j < CaptainExclusiveAttachableItemIds.Count; j++)
							{
								if (CaptainExclusiveAttachableItemIds[j].Captain == p_captain)
								{
									p_outUnlockedAttachableItemIDs.Add(CaptainExclusiveAttachableItemIds[j].ItemID);
									found = true;
									break;
								}
							}

							if (!found)
							{
								Debug.LogWarningFormat("[ProgressionData::GetUnlocks] No exclusive unlockable found for captain {0}", p_captain);
								p_outUnlockedAttachableItemIDs.Add(null);
							}
						}
					}
				}
			}
		}

		public void GetPlayerUnlocks(int p_level, List<LevelUnlockType> p_outUnlocks, List<string> p_outUnlockedAttachableItemIDs)
		{
			GetUnlocks(p_level, CharacterModel.None, PlayerUnlocks, p_outUnlocks, p_outUnlockedAttachableItemIDs);
		}

		public void GetCaptainUnlocks(int p_level, CharacterModel p_captain, List<LevelUnlockType> p_outUnlocks, List<string> p_outUnlockedAttachableItemIDs)
		{
			GetUnlocks(p_level, p_captain, CaptainUnlocks, p_outUnlocks, p_outUnlockedAttachableItemIDs);
		}

		/// <summary>
		/// Only standings 1 to 3 earn rewards. Any other standing returns before the flags are
		/// checked, so first-win bonuses need a podium finish. Each flag appends its own coin, XP
		/// and item kinds after the placement pair. E.g. first place on both a first captain win
		/// and a first win ever adds 8 entries.
		/// </summary>
		public void GetChampionshipRewards(int p_finalStanding, bool p_firstCaptainWin, bool p_firstWinEver, List<ChampionshipRewardType> p_outRewards)
		{
			switch (p_finalStanding)
			{
				case 1:
					p_outRewards.Add(ChampionshipRewardType.FirstPlaceCoinPack);
					p_outRewards.Add(ChampionshipRewardType.FirstPlaceXPPack);
					break;
				case 2:
					p_outRewards.Add(ChampionshipRewardType.SecondPlaceCoinPack);
					p_outRewards.Add(ChampionshipRewardType.SecondPlaceXPPack);
					break;
				case 3:
					p_outRewards.Add(ChampionshipRewardType.ThirdPlaceCoinPack);
					p_outRewards.Add(ChampionshipRewardType.ThirdPlaceXPPack);
					break;
				default:
					return;
			}

			if (p_firstCaptainWin)
			{
				p_outRewards.Add(ChampionshipRewardType.FirstCaptainWinCoinPack);
				p_outRewards.Add(ChampionshipRewardType.FirstCaptainWinXPPack);
				p_outRewards.Add(ChampionshipRewardType.ExclusiveCaptainAttachable);
			}

			if (p_firstWinEver)
			{
				p_outRewards.Add(ChampionshipRewardType.FirstWinEverCoinPack);
				p_outRewards.Add(ChampionshipRewardType.FirstWinEverXPPack);
				p_outRewards.Add(ChampionshipRewardType.StadiumUnlock);
			}
		}

		/// <summary>
		/// Appends every matching item, so a captain can receive several. If nothing matches, the
		/// list is left unchanged.
		/// </summary>
		public void GetChampionshipAttachablesForCaptain(CharacterModel p_captain, List<string> p_outItems)
		{
			for (int i = 0; i < ChampionshipFirstCaptainWinItemIds.Count; i++)
			{
				if (ChampionshipFirstCaptainWinItemIds[i].Captain == p_captain)
				{
					p_outItems.Add(ChampionshipFirstCaptainWinItemIds[i].ItemID);
				}
			}
		}

		/// <summary>
		/// Reverse lookup that ignores case. The first match wins, and None is returned when the
		/// item is not a championship prize.
		/// </summary>
		public CharacterModel GetCaptainForChampionshipAttachable(string p_itemId)
		{
			for (int i = 0; i < ChampionshipFirstCaptainWinItemIds.Count; i++)
			{
				if (string.Equals(ChampionshipFirstCaptainWinItemIds[i].ItemID, p_itemId, StringComparison.OrdinalIgnoreCase))
				{
					return ChampionshipFirstCaptainWinItemIds[i].Captain;
				}
			}

			return CharacterModel.None;
		}

		/// <summary>
		/// Reverses GetUnlocks: None selects the player list and any other character selects the
		/// captain list. Generic entries are counted in list order, the same way GetUnlocks counts
		/// them, so the k-th generic entry is tested against GenericAttachableItemIds[k]. Exclusive
		/// entries are tested against the character's configured items. Returns the first matching
		/// level, or -1.
		/// </summary>
		public int GetAttachableUnlockLevel(string p_itemId, CharacterModel p_character)
		{
			List<UnlockData> unlocks = p_character == CharacterModel.None ? PlayerUnlocks : CaptainUnlocks;
			int genericItemIndex = 0;

			for (int i = 0; i < unlocks.Count; i++)
			{
				switch (unlocks[i].Unlock)
				{
					case LevelUnlockType.GenericAttachableItem:
					{
						if (string.Equals(p_itemId, GenericAttachableItemIds[genericItemIndex++], StringComparison.OrdinalIgnoreCase))
						{
							return unlocks[i].Level;
						}
						break;
					}
					case LevelUnlockType.ExclusiveAttachableItem:
					{
						for (int j = 0; j < CaptainExclusiveAttachableItemIds.Count; j++)
						{
							if (CaptainExclusiveAttachableItemIds[j].Captain == p_character &&
								string.Equals(CaptainExclusiveAttachableItemIds[j].ItemID, p_itemId, StringComparison.OrdinalIgnoreCase))
							{
								return unlocks[i].Level;
							}
						}
						break;
					}
				}
			}

			return -1; // Invalid level
		}

		/// <summary>
		/// Linear search that returns the first matching entry, or null when the stadium is not
		/// configured.
		/// </summary>
		public StadiumData GetStadiumData(StadiumModel p_stadium)
		{
			StadiumData data = null;

			for (int i = 0; i < Stadiums.Count; i++)
			{
				if (Stadiums[i].Stadium == p_stadium)
				{
					data = Stadiums[i];
					break;
				}
			}

			return data;
		}

		/// <summary>
		/// Linear search that returns the first matching entry, or null when the captain is not
		/// configured.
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

			return data;
		}

		/// <summary>
		/// Local multiplayer always gets LocalGameReward. Otherwise the template is chosen from the
		/// won flag and the goal comparison, then copied and scaled by the completion factor.
		/// </summary>
		public Reward GetMatchBaseReward(bool p_playerWon, float p_matchCompletionFactor, int p_playerGoals, int p_opponentGoals, bool p_isLocalMultiplayer)
		{
			Reward baseReward;

			bool tied = p_playerGoals > p_opponentGoals;
			if (p_isLocalMultiplayer)
			{
				baseReward = LocalGameReward;
			}
			else if (p_playerWon && tied)
			{
				baseReward = MatchWinReward;
			}
			else if (!p_playerWon && !tied)
			{
				baseReward = MatchLoseReward;
			}
			else if (p_playerWon && !tied)
			{
				baseReward = MatchWinByDisconnectReward;
			}
			else if (!p_playerWon && tied)
			{
				baseReward = MatchLoseByDisconnectReward;
			}
			else
			{
				baseReward = MatchTieReward;
			}

			Reward reward = new Reward();
			// The copy must come before ApplyCompletionFactor: scaling the shared template in
			// place would shrink every later reward built from it.
			reward = DeepCopy.Copy(baseReward);
			reward.ApplyCompletionFactor(p_matchCompletionFactor);
			return reward;
		}

		/// <summary>
		/// Multiplies each prize by the team's stat value and adds up the results. E.g. a prize of
		/// 5 XP and 2 coins with a stat of 3 adds 15 XP and 6 coins. An empty prize list gives a
		/// zero reward.
		/// </summary>
		public Reward GetMatchPrizesReward(FieldSide pTeam)
		{
			Reward prizesReward = new Reward();

			// This gets hairy. This loop will repeat "n" numbers, times, calculating rewards based on two properties:
			// prize->StatType tells me which stat (field side and stat type) the prize corresponds to
			// prize->Xp/Coins are the amount of xp/coins that correspond to that stat.
			foreach (EndMatchPrize prize in EndMatchPrizes)
			{
				int stat = MatchStats.GetStat(pTeam, prize.StatType);
				// EndMatchPrize inherits Reward's operators, so each product is a plain new
				// Reward.
				prizesReward += (prize * stat);
			}

			return prizesReward;
		}

		public enum LevelUnlockType
		{
			SmallCoinsPack,
			MediumCoinsPack,
			BigCoinsPack,
			BronzePortraitOutline,
			SilverPortraitOutline,
			GoldPortraitOutline,
			SecondaryUniform,
			ExclusiveAttachableItem,
			GenericAttachableItem,
		}

		public enum ChampionshipRewardType
		{
			StadiumUnlock,

			FirstPlaceCoinPack,
			SecondPlaceCoinPack,
			ThirdPlaceCoinPack,

			FirstPlaceXPPack,
			SecondPlaceXPPack,
			ThirdPlaceXPPack,

			FirstWinEverCoinPack,
			FirstWinEverXPPack,

			FirstCaptainWinCoinPack,
			FirstCaptainWinXPPack,
			ExclusiveCaptainAttachable
		}

		public enum ClubRewardType
		{
			ChampionBadge,
			ChampionItem,
			ChampionChat,
			ChampionCoinPack,
			WeeklyCoinPack,
		}

		[Serializable]
		public class StadiumData
		{
			public StadiumModel Stadium;
			public int UnlockPrice;
		}

		[Serializable]
		public class CaptainData
		{
			public CharacterModel Captain;
			public int UnlockPrice;
			public string ExclusiveAttachableItemID;
		}

		[Serializable]
		public class Reward
		{
			public int Xp;
			public int Coins;

			/// <summary>
			/// Rounds up, so any positive factor on a positive amount keeps at least 1. E.g. a
			/// factor of 0.5 on 25 XP gives ceil(12.5) = 13.
			/// </summary>
			public void ApplyCompletionFactor(float pCompletionFactor)
			{
				Xp = Mathf.CeilToInt(pCompletionFactor * Xp);
				Coins = Mathf.CeilToInt(pCompletionFactor * Coins);
			}

			/// <summary>
			/// Both operators return new instances and leave their operands unchanged.
			/// </summary>
			public static Reward operator* (Reward pReward, int pMultiplier)
			{
				return new Reward
				{
					Xp = pReward.Xp * pMultiplier,
					Coins = pReward.Coins * pMultiplier
				};
			}

			public static Reward operator+ (Reward pReward1, Reward pReward2)
			{
				return new Reward
				{
					Xp = pReward1.Xp + pReward2.Xp,
					Coins = pReward1.Coins + pReward2.Coins
				};
			}
		}

		[Serializable]
		public class EndMatchPrize : Reward
		{
			public MatchStats.MatchStatType StatType;
		}

		[Serializable]
		public class UnlockData
		{
			public int Level;
			public LevelUnlockType Unlock;
		}

		[Serializable]
		public class CaptainAttachableData
		{
			public CharacterModel Captain;
			public string ItemID;
		}
	}
}
