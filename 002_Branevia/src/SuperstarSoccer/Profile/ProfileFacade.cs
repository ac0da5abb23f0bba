/*
 * Holds the player profile as static state and offers reads and changes of it: coins, player and
 * captain XP, owned and rented attachable items, captains, stadiums, club and rating data,
 * statistics, local settings, achievements and the saved championship. Initialize calls
 * LoadProfile, whose provider callback installs either the loaded profile or the default one,
 * attaches local settings and writes back any repairs. Mutating methods mostly just set the shared
 * m_profileIsDirty flag. SaveProfileIfDirty later stamps the time, recomputes achievements and
 * hands profile and settings to the lazily created persistence provider. Among the public
 * mutators, only ProcessMatchResults saves by itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile.Merging;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Profile.Persistence;
using Branevia.SuperstarSoccer.Profile.View;
using static Branevia.SuperstarSoccer.Signals.Profile;
using Branevia.SuperstarSoccer.UI;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile
{
    /// <summary>
    /// Nearly every member dereferences m_profile without a null check, so callers must wait until
    /// the load callback has assigned it. GetPlayerXP and GetPlayerName are the two readers that
    /// tolerate a null profile.
    /// </summary>
    public static class ProfileFacade
    {
        /// <summary>
        /// Replaced as a whole by the load callback, either with the loaded object or with
        /// SuperstarSoccerProfile.DefaultProfile; every other member reads and edits this one
        /// instance in place.
        /// </summary>
        private static SuperstarSoccerProfile m_profile;

	    /// <summary>
	    /// Set by mutating methods and cleared only after Save returns inside SaveProfileIfDirty,
	    /// so many edits in a row cost one write.
	    /// </summary>
	    private static bool m_profileIsDirty = false;
	    /// <summary>
	    /// Raised before Load is requested and lowered at the top of the load callback. Any
	    /// LoadProfile call made in between returns at once instead of issuing a second Load.
	    /// </summary>
	    private static bool m_loadingProfile = false;

	    private static IPersistenceProvider<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData> m_cachedPersistenceProvider;
        /// <summary>
        /// Built on first access, so the factory runs only once and every Load and Save goes
        /// through the same provider instance.
        /// </summary>
        private static IPersistenceProvider<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData> m_persistenceProvider
	    {
		    get
		    {
			    if(m_cachedPersistenceProvider == null)
			    {
				    // The provider is created with a SuperstarSoccerMergeStrategy and the profile
				    // and settings types; the result is kept in m_cachedPersistenceProvider for
				    // later calls.
				    m_cachedPersistenceProvider = PersistenceProviderFactory<SuperstarSoccerProfile, SuperstarSoccerProfile.LocalSettingsData>.GetPersistenceProvider(new SuperstarSoccerMergeStrategy());
			    }
			    return m_cachedPersistenceProvider;
		    }
	    }

        //helper method to avoid allocs when calculate the coins for retained regions
        private static List<ProgressionData.ChampionshipRewardType> m_outChampRewards = new List<ProgressionData.ChampionshipRewardType>();
        /// <summary>
        /// Scratch list reused for attachable item IDs. Along with m_outChampRewards above, it is
        /// cleared before each use and refilled by ProgressionData, so its contents are valid only
        /// until the next call that clears it.
        /// </summary>
        private static List<string> m_outUnlockedItemIDs = new List<string>();
        
	    /// <summary>
	    /// Does nothing while the dirty flag is false, so it is cheap to call often. It needs
	    /// m_profile to be loaded, since it is dereferenced without a check.
	    /// </summary>
	    public static void SaveProfileIfDirty()
        {
            // only save if something has changed
            if (m_profileIsDirty)
            {
                // The timestamp is refreshed only when a write will actually happen, so it marks
                // the time of the last saved change.
                m_profile.UpdateTimestamp();
                // Runs before Save so that achievement progress computed from the current state
                // goes into the same write. Any dirty mark it sets is cleared by the assignment
                // after Save.
                UpdateAllAchivements(); //should only be called in save function since it is fairly expensive
                // Profile and local settings are passed as a pair; the load callback receives them
                // back separately, and each half is repaired on its own there.
                m_persistenceProvider.Save(m_profile, m_profile.LocalSettings);
                // Cleared after Save rather than before, so achievement updates made during this
                // call do not leave the profile flagged again.
                m_profileIsDirty = false;
            }
		}
		
		/// <summary>
		/// Requests the profile from the persistence provider and does the rest in the callback it
		/// passes. Until that callback runs, m_profile keeps whatever value it had before, which is
		/// null on the first start.
		/// </summary>
		private static void LoadProfile() 
		{
			//if load is still happening, abort
			if(m_loadingProfile){
				return;
			}
			
			// Set before Load is called, so even a callback invoked during Load sees the flag
			// raised and then lowers it.
			m_loadingProfile = true;
			
			//load profile and add as responder
	        m_persistenceProvider.Load((loadedProfile, loadedSettings) =>
		    {
				// Lowered first, so a LoadProfile triggered from anything later in this callback
				// is not ignored.
				m_loadingProfile = false;
				
				//if there's a version mismatch or you're an old account, load default profile
				//try to get saved profile
				
				if (loadedProfile == null || loadedProfile.ProfileVersion != SuperstarSoccerProfile.CurrentProfileVersion)
			    {
				    // A missing profile or one whose ProfileVersion differs from
				    // CurrentProfileVersion is dropped and replaced by the default profile. For
				    // example, a saved version of 3 against a current version of 4 loses all saved
				    // progress.
				    m_profile = SuperstarSoccerProfile.DefaultProfile;
                    // Marked dirty so the SaveProfileIfDirty call below writes the default profile
                    // over the rejected data at once.
                    m_profileIsDirty = true;
			    }
				else
				{
					m_profile = loadedProfile;
				}
				
				// Settings are handled apart from the profile, so saved settings survive even when
				// the profile itself was replaced by the default one above.
				if (loadedSettings == null)
				{
					//set default settings
					m_profile.LocalSettings = SuperstarSoccerProfile.DefaultSettings;
					m_profileIsDirty = true;
				}
				else
				{
					// The loaded settings object is attached to whichever profile was chosen
					// above.
					m_profile.LocalSettings = loadedSettings;
				}
				
				//changes were made (updated date, recreated), save file again
				SaveProfileIfDirty();

                // After profile deserialization, set the language already saved in settings
                TextLocalization.SelectLanguage(m_profile.LocalSettings.SelectedLanguage);
		    });
	    }

        /// <summary>
        /// Must be called before any other member, because LoadProfile is the only place in this
        /// class that assigns m_profile.
        /// </summary>
        public static void Initialize()
        {
			//loads the profile
			LoadProfile();
        }	

        #region Progression
        /**
         * Get unlocks achieved when the player progressed into a new level1
         */
        public static void GetPlayerLevelUnlocks(int p_playerXP, List<ProgressionData.LevelUnlockType> p_outUnlocks, List<string> p_outUnlockedAttachableItemIDs)
	    {
		    // Reads the XP before any gain is applied, which is why AddXP calls this before it
		    // raises PlayerXP.
		    int currentXp = m_profile.PlayerXP;
		    int currentLevel = ProgressionData.Instance.GetPlayerLevelForXP(currentXp);
		    // Level is computed for current XP plus the gain. For example, 900 XP plus 200 with a
		    // level boundary at 1000 gives a higher future level and triggers the lookup.
		    int futureLevel = ProgressionData.Instance.GetPlayerLevelForXP(currentXp + p_playerXP);
		    if (futureLevel > currentLevel)
		    {
				// Only the unlocks of the level finally reached are requested. A gain that crosses
				// two levels at once fetches the unlocks for the final level alone. Results are
				// appended to the caller's lists, which are not cleared here.
				ProgressionData.Instance.GetPlayerUnlocks(futureLevel, p_outUnlocks, p_outUnlockedAttachableItemIDs);
		    }
	    }

        /**
         * Get unlocks achieved when a captain progressed into a new level
         */
        public static void GetCaptainLevelUnlocks(int p_captainXP, CharacterModel p_captain, List<ProgressionData.LevelUnlockType> p_outUnlocks, List<string> p_outUnlockedAttachableItemIDs)
	    {
		    // Same pattern as the player version but reads this captain's stored CaptainXP and
		    // uses the captain level table. GetCaptainUnlocks also receives the captain, so
		    // unlocks can differ per captain.
		    int currentXp = m_profile.GetCaptainData(p_captain).CaptainXP;
		    int currentLevel = ProgressionData.Instance.GetCaptainLevelForXP(currentXp);
		    int futureLevel = ProgressionData.Instance.GetCaptainLevelForXP(currentXp + p_captainXP);
            if (futureLevel > currentLevel)
		    {
				ProgressionData.Instance.GetCaptainUnlocks(futureLevel, p_captain, p_outUnlocks, p_outUnlockedAttachableItemIDs);
		    }
	    }

	    /// <summary>
	    /// Picks from the owned stadium list through RandomTools; what happens when that list is
	    /// empty depends on GetRandomItem.
	    /// </summary>
	    public static StadiumModel GetRandomOwnedStadium()
	    {
	        return RandomTools.GetRandomItem(m_profile.Stadiums);
	    }

        #endregion Progression

        #region Multiplayer/Online

        /// <summary>
        /// Brings the rented club-season items in line with whether the player's club is current
        /// champion. Items are granted when the player qualifies and lacks them, and removed when
        /// the player no longer qualifies but still holds them.
        /// </summary>
        public static void UpdateClubItemsStatus()
        {
            // Without synced club data or the current week's info there is no season end date to
            // rent against, so nothing is changed.
            if (!ProfilePlatformSync.ClubsDataIsSet || ProfilePlatformSync.CurrentWeekClubInfo == null)
            {
                return;
            }

            // Evaluated once, outside the loops, so every item sees the same champion state.
            bool championshipItemsRented = IsCurrentClubChampion();

            // One list is reused for every category; it is cleared before each GetItems call
            // because GetItems appends to it.
            List<AttachableItemDescriptor> maskItems = new List<AttachableItemDescriptor>();
            foreach (AttachableItemCategory slot in System.Enum.GetValues(typeof(AttachableItemCategory)))
            {
                maskItems.Clear();
                AttachableItemData.GetItems(slot, maskItems);

                for (int i = 0; i < maskItems.Count; i++)
                {
                    AttachableItemDescriptor maskItem = maskItems[i];
                    // Only items unlocked by a club season victory are touched; gold and other
                    // rentable items are left as they are.
                    if (maskItem.UnlockMethod == AttachableItemUnlockMethod.ClubSeasonVictory)
                    {
                        // champion items need to be validated
                        bool hasCurrentChampionshipItem = HasRentedItem(maskItem.ItemID);
                        // Granting or removing happens only when state and ownership disagree.
                        // This makes repeated calls harmless: a second call finds nothing left to
                        // change. Granted items expire at the current week's endTime.
                        if (championshipItemsRented && !hasCurrentChampionshipItem)
                        {
                            // rent item (unlock)
                            AddRentableItem(maskItem.ItemID, ProfilePlatformSync.CurrentWeekClubInfo.endTime);
                        }
                        else if (!championshipItemsRented && hasCurrentChampionshipItem)
                        {
                            // remove item
                            RemoveRentableItem(maskItem.ItemID);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the season number stored by CheckClubSeasonResults or SetClubSeasonReported.
        /// </summary>
        public static int GetLastSeasonFinishReported()
        {
            return m_profile.LastSeasonFinishChecked;
        }

        /// <summary>
        /// True when the previous week's season differs from the last one processed. For example, a
        /// stored 7 against a previous season of 8 means season 8 still needs reporting.
        /// </summary>
        public static bool ShouldReportClubSeason()
        {
            if (!ProfilePlatformSync.ClubsDataIsSet || ProfilePlatformSync.PreviousWeekClubInfo == null)
            {
                return false;
            }

            if (ProfilePlatformSync.PreviousWeekClubInfo.season != m_profile.LastSeasonFinishChecked)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the season as processed without running the reward logic in
        /// CheckClubSeasonResults.
        /// </summary>
        public static void SetClubSeasonReported(int p_season)
        {
            m_profile.LastSeasonFinishChecked = p_season;
        }

        /// <summary>
        /// If the player is logged in into a club and hasn't checked the previous season results, it will check 
        /// for a new victory and give the reward
        /// </summary>
        public static void CheckClubSeasonResults(out bool p_playerJustWon)
        {
            // Set to false first, so every early return reports no win.
            p_playerJustWon = false;
            if (!ProfilePlatformSync.ClubsDataIsSet || ProfilePlatformSync.PreviousWeekClubInfo == null)
            {
                return;
            }

            // A season already processed is skipped, so the coin pack can be granted at most once
            // for each season number.
            if (ProfilePlatformSync.PreviousWeekClubInfo.season == m_profile.LastSeasonFinishChecked)
            {
                return;
            }

            // Read before LastSeasonFinishChecked is updated below; the champion check itself
            // relies on synced week data and on LastSeasonClubChanged.
            p_playerJustWon = IsCurrentClubChampion();
            // The per-season win counter restarts for the new season whether or not the player
            // won.
            m_profile.SeasonClubVictories = 0;

            // Flags club data for sending, which also makes SetPlayerAccountData keep the local
            // club ID while the ID is in the range 0 to 4.
            m_profile.PendingClubToSend = true;
            // Grants or withdraws the club-season items for the new champion state before the coin
            // reward is handled.
            UpdateClubItemsStatus();

            if (p_playerJustWon)
            {
                // AddCoins also raises lifetime gold statistics and marks the profile dirty.
                AddCoins(ProgressionData.Instance.ClubGlobalCoinPack);
            }

            // Stored last, so that if any step above throws, the season is tried again on the next
            // call.
            m_profile.LastSeasonFinishChecked = ProfilePlatformSync.PreviousWeekClubInfo.season;
        }

        #endregion Multiplayer/Online

        #region User Data

        /// <summary>
        /// Gets the total number of coins for this player profile
        /// </summary>
        public static int GetTotalCoins()
	    {
		    // Coins cannot go below zero through the shown purchase paths, since each one checks
		    // the balance before subtracting; AddCoins itself accepts any sign.
		    return m_profile.Coins;
        }

        /// <summary>
        /// Gets the total overall XP for this player profile
        /// </summary>
	    public static int GetPlayerXP()
	    {
		    // Returns 0 before the profile has loaded, so level queries made early report the
		    // level for 0 XP.
		    return m_profile != null ? m_profile.PlayerXP : 0;
        }

        /// <summary>
        /// Gets the total overall XP for this captain
        /// </summary>
        /// <param name="p_captain">Captain.</param>
	    public static int GetCaptainXP(CharacterModel p_captain)
	    {
		    return m_profile.GetCaptainData(p_captain).CaptainXP;
	    }

        /// <summary>
        /// Gets the current player level from: (1, PlayerXPCycleMax)
        /// </summary>
	    public static int GetPlayerLevel(out int p_levelXp, out int p_nextLevelXp)
	    {
		    // The out parameters receive the XP values ProgressionData gives for the current level
		    // and for the next one.
		    return ProgressionData.Instance.GetPlayerLevelForXP(GetPlayerXP(), out p_levelXp, out p_nextLevelXp);
        }
	    public static int GetPlayerLevel()
	    {
		    int levelTotalXp, levelXp;
		    // Discards the out values from the overload above and keeps only the level number.
		    return GetPlayerLevel(out levelTotalXp, out levelXp);
        }

        /// <summary>
        /// Gets the current captain level from: (1, CaptainXPCycleMax)
        /// </summary>
        /// <param name="p_captain">Captain.</param>
	    public static int GetCaptainLevel(CharacterModel p_captain, out int p_levelXp, out int p_nextLevelXp)
	    {
		    // Uses the captain's stored XP with the captain level table; the captain's data must
		    // be reachable through GetCaptainData.
		    return ProgressionData.Instance.GetCaptainLevelForXP(GetCaptainXP(p_captain), out p_levelXp, out p_nextLevelXp);
        }
	    public static int GetCaptainLevel(CharacterModel p_captain)
	    {
		    int levelTotalXp, levelXp;
		    return GetCaptainLevel(p_captain, out levelTotalXp, out levelXp);
        }

        /// <summary>
        /// Returns the items the captain currently has equipped
        /// </summary>
        public static void GetEquippedAttachableItems(CharacterModel p_captain, List<string> p_outEquippedItems)
        {
            // Appends to the caller's list without clearing it, so a caller that reuses a list
            // must clear it first.
            SuperstarSoccerProfile.CaptainData captainData = m_profile.GetCaptainData(p_captain);
            if (captainData.EquippedAttachableItems != null)
            {
                p_outEquippedItems.AddRange(captainData.EquippedAttachableItems);
            }
        }

        public static bool CanUnlockCaptain(CharacterModel p_captain)
        {
            // A captain with no progression entry cannot be bought at any price.
            ProgressionData.CaptainData captainData = ProgressionData.Instance.GetCaptainData(p_captain);
            if (captainData == null)
            {
                return false;
            }

            // Compares against the unlock price only; whether the captain is already owned is
            // checked by UnlockCaptain, not here.
            if (m_profile.Coins < captainData.UnlockPrice)
            {
                return false;
            }

            return true;
        }

        public static bool CanUnlockAttachableItem(AttachableItemDescriptor p_item)
        {
            // Prerequisites are checked first and any failure returns false; values not listed in
            // this switch impose no prerequisite.
            switch (p_item.UnlockPrerequisite)
            {
                case AttachableItemUnlockPrerequisite.None:
                    //movin' on...
                    break;
                case AttachableItemUnlockPrerequisite.Item:
                    // The required item may be owned outright or held as a rental, because
                    // HasAttachableItem looks in both lists.
                    if (!HasAttachableItem(p_item.ItemPrerequisite))
                    {
                        return false;
                    }
                    break;
                case AttachableItemUnlockPrerequisite.PlayerLevel:
                    // For example, an item with LevelPrerequisite 5 is refused at player level 4
                    // and allowed from level 5 on.
                    if (p_item.LevelPrerequisite > GetPlayerLevel())
                    {
                        return false;
                    }
                    break;
            }

            // Only Gold and Rentable items can be bought with coins; every other unlock method,
            // such as club-season rewards, reaches the final return and is refused.
            switch (p_item.UnlockMethod)
            {
                case AttachableItemUnlockMethod.Gold:
                case AttachableItemUnlockMethod.Rentable:
                    return m_profile.Coins >= p_item.Cost;
            }

            return false;
        }

        public static bool CanUnlockAttachableItem(string p_itemId)
        {
            // The descriptor is looked up by ID and passed on unchanged to the overload above.
            AttachableItemDescriptor itemData = AttachableItemData.GetItem(p_itemId);
            return CanUnlockAttachableItem(itemData);
        }

        public static bool HasAttachableItem(string p_itemId)
        {
            // Owned items use the list's default string match, while rentals match
            // case-insensitively. An item counts as owned if either list holds it.
            return m_profile.AttachableItems.Contains(p_itemId) || m_profile.RentedItems.FindIndex((SuperstarSoccerProfile.RentableItemData p) => String.Equals(p.ItemId, p_itemId, StringComparison.InvariantCultureIgnoreCase)) >= 0;
        }

        public static bool HasCaptain(CharacterModel p_captain)
        {
            // Reads the IsUnlocked flag from the captain's stored data.
            return m_profile.GetCaptainData(p_captain).IsUnlocked;
        }

        public static bool HasStadium(StadiumModel p_stadium)
        {
            return m_profile.Stadiums.Contains(p_stadium);
        }

        public static bool HasOnlineAccount()
        {
            // Both the account flag and a non-empty account ID are needed. ClearOnlineAccount
            // resets both, while SetPlayerAccountData sets only the flag.
            return m_profile.HasOnlineAccount && !string.IsNullOrEmpty(m_profile.PlayerAccountID);
        }

        /// <summary>
        /// Returns the player name if he's registered in an online account, or a generic name otherwise.
        /// </summary>
        public static string GetPlayerName(bool p_localized = true)
        {
            // Without a loaded profile or an online account, the generic localized name is
            // returned, whatever p_localized says.
            if (m_profile != null && m_profile.HasOnlineAccount)
            {
                if (p_localized)
                {
                    return LocalizationFacade.GetLocalizedPlayerName(m_profile.PlayerName);
                }

                return m_profile.PlayerName;
            }

            return LocalizationFacade.GetGenericPlayerName();
        }

        /// <summary>
        /// Returns the account ID of the current play, or null if there's no online account.
        /// </summary>
        public static string GetPlayerAccountID()
        {
            // Only the account flag is checked here, so an empty ID can be returned while the flag
            // is set.
            return m_profile.HasOnlineAccount ? m_profile.PlayerAccountID : null;
        }

        /// <summary>
        /// Gets the player rating on ranked matches or -1 if no online account registered.
        /// </summary>
        public static double GetPlayerRankedRating()
        {
            // The -1 sentinel is returned as a double; callers should test for a negative value
            // before using it as a rating.
            return m_profile.HasOnlineAccount ? m_profile.PlayerRating : -1;
        }

        /// <summary>
        /// Gets the player rating on casual matches or -1 if no online account registered.
        /// </summary>
        public static double GetPlayerCasualRating()
        {
            return m_profile.HasOnlineAccount ? m_profile.PlayerCasualRating : -1;
        }

        /// <summary>
        /// Gets the player ranking compared to the other players in the PS or -1 if no online account registered.
        /// </summary>
        public static int GetPlayerRanking()
        {
            return m_profile.HasOnlineAccount ? m_profile.PlayerRanking : -1;
        }

        /// <summary>
        /// Gets the player current club or -1 if no online account registered or he's not in a club.
        /// </summary>
        public static int GetPlayerClubID()
        {
            // Club IDs are non-negative; -1 means no account or no club, and IsInClub relies on
            // that.
            return m_profile.HasOnlineAccount ? m_profile.PlayerClubID : -1;
        }

        public static bool IsInClub()
        {
            return GetPlayerClubID() >= 0;
        }
        
        /// <summary>
        /// Returns true if the player is in a club and is the champion.
        /// </summary>
        /// <remarks>
        /// Use this method to enable or disable items that are only available to the current club champion.
        /// </remarks>
        public static bool IsCurrentClubChampion()
        {
            // All conditions must hold before the champion comparison below. Failing any check
            // returns false, which UpdateClubItemsStatus turns into removal of held champion
            // items.
            if (!m_profile.HasOnlineAccount || !IsInClub())
            {
                return false;
            }

            if (!ProfilePlatformSync.ClubsDataIsSet)
            {
                return false;
            }

            if (ProfilePlatformSync.PreviousWeekClubInfo == null || ProfilePlatformSync.CurrentWeekClubInfo == null)
            {
                return false;
            }

            // The champion is taken from the previous week's club info, while the season to
            // compare against comes from the current week's info.
            int lastSeasonChampion = ProfilePlatformSync.PreviousWeekClubInfo.GetChampion();
            int currentSeason = ProfilePlatformSync.CurrentWeekClubInfo.season;

            // The player's club must be last season's champion, and the player must not have
            // changed club during the current season. For example, a club change in season 5
            // stores 5, and 5 < 5 fails for the rest of season 5.
            return GetPlayerClubID() == lastSeasonChampion && m_profile.LastSeasonClubChanged < currentSeason;
        }

        public static int GetTotalNumberOfChampionshipsFinished()
        {
            int count = 0;
            // Adds TotalChampionshipVictories over every captain entry. A result of 0 is what the
            // championship reward code treats as the first win ever.
            m_profile.Captains.ForEach(delegate(SuperstarSoccerProfile.CaptainData data) { count += data.TotalChampionshipVictories; });
            return count;
        }

        public static int GetNumberOfChampionshipsFinished(CharacterModel p_captain)
        {
            return m_profile.GetCaptainData(p_captain).TotalChampionshipVictories;
        }

        public static int GetNumberOfGoldChampionships(CharacterModel p_captain)
        {
            return m_profile.GetCaptainData(p_captain).GoldChampionshipVictories;
        }

        public static int GetNumberOfSilverChampionships(CharacterModel p_captain)
        {
            return m_profile.GetCaptainData(p_captain).SilverChampionshipVictories;
        }

        public static int GetNumberOfBronzeChampionships(CharacterModel p_captain)
        {
            return m_profile.GetCaptainData(p_captain).BronzeChampionshipVictories;
        }

        public static int GetTotalClubVictories()
        {
            return m_profile.TotalClubVictories;
        }

        public static int GetSeasonClubVictories()
        {
            return m_profile.SeasonClubVictories;
        }

        public static InputSchemeConfig GetSelectedInputScheme()
        {
            return m_profile.LocalSettings.InputScheme;
        }

        public static bool GetInputLeftHandedness()
        {
            return m_profile.LocalSettings.IsLeftHanded;
        }

        public static void GetMusicSettings(out bool p_musicOn, out float p_musicVolume)
        {
            p_musicOn = m_profile.LocalSettings.MusicOn;
            p_musicVolume = m_profile.LocalSettings.MusicVolume;
        }

        public static void GetSoundEffectsSettings(out bool p_effectsOn, out float p_effectsVolume)
        {
            p_effectsOn = m_profile.LocalSettings.EffectsOn;
            p_effectsVolume = m_profile.LocalSettings.EffectsVolume;
        }

        public static void GetNarratorSettings(out bool p_narratorOn, out float p_narratorVolume)
        {
            p_narratorOn = m_profile.LocalSettings.NarratorOn;
            p_narratorVolume = m_profile.LocalSettings.NarratorVolume;
        }

        public static string GetSelectedLanguage()
        {
            return m_profile.LocalSettings.SelectedLanguage;
        }

        /// <summary>
        /// Gets the default team formation for the player or the AI.
        /// </summary>
        /// <param name="p_result">Object that will receive the team formation results.</param>
        /// <param name="p_control">TeamControl type to retrieve. If LocalPlayer, p_team must be specified.</param>
        /// <param name="p_team">Fieldside team to retrieve if TeamControl is LocalPlayer.</param>
        public static void GetDefaultTeamFormation(TeamFormation p_result, TeamControl p_control, FieldSide p_team = FieldSide.Undefined)
        {
            // Every control type other than LocalPlayer gets the AI formation; p_team is ignored
            // in that case.
            if (p_control != TeamControl.LocalPlayer)
            {
                p_result.CopyFrom(m_profile.DefaultAITeam);
                return;
            }

            // For a local player, Left selects the left formation. Right, Undefined or any other
            // side falls through to the right formation below.
            if (p_team == FieldSide.Left)
            {
                p_result.CopyFrom(m_profile.DefaultLeftTeam);
                return;
            }

            p_result.CopyFrom(m_profile.DefaultRightTeam);
        }

        /// <summary>
        /// Gets the default team formation for the player or the AI.
        /// </summary>
        /// <param name="p_control">TeamControl type to retrieve. If LocalPlayer, p_team must be specified.</param>
        /// <param name="p_team">Fieldside team to retrieve if TeamControl is LocalPlayer.</param>
        public static TeamFormation GetDefaultTeamFormation(TeamControl p_control, FieldSide p_team = FieldSide.Undefined)
        {
            // Builds a new formation and fills it through the overload above, so each call returns
            // a separate object.
            var formation = new TeamFormation(CharacterModel.Finn);
            GetDefaultTeamFormation(formation, p_control, p_team);
            return formation;
        }

        public static bool HasCompletedOnboarding()
        {
            return m_profile.HasCompletedOnboarding;
        }

        public static bool IsFirstStart()
        {
            return m_profile.LocalSettings.IsFirstStart;
        }

        public static bool HasAcceptedPolicies()
        {
            return m_profile.LocalSettings.HasAcceptedPolicies;
        }

        /// <summary>
        /// List of best regions for multiplayer
        /// Can receive a maxPing to get only regions that have pingged less than maxPing.
        /// 
        /// Ordered by ping, from smallest to biggest
        /// </summary>
        public static List<string> GetBestMultiplayerRegions(int p_maxPing = 99999)
        {
            // Returns null, not an empty list, when no ping data exists; callers must check for
            // null.
            if (m_profile.LocalSettings.Regions == null || m_profile.LocalSettings.Regions.Count == 0)
            {
                return null;
            }

            // Keeps regions whose ping is at or below the limit; the default limit of 99999 lets
            // almost every measured region through.
            IEnumerable<SuperstarSoccerProfile.RegionData> regionsFilter = from x in m_profile.LocalSettings.Regions where x.Ping <= p_maxPing select x;

            //If regionsFilter count is 0, there's no regions with low ping. Just use this regions.
            if (regionsFilter.Any() == false)
            {
                // If no region passes the filter, all regions are used instead of returning
                // nothing. For example, with pings A=50, B=120, C=30 and a limit of 10, the result
                // is C, A, B.
                regionsFilter = m_profile.LocalSettings.Regions;
            }

            // Sorted by ping in ascending order and reduced to names. With the same pings and a
            // limit of 100, the result is C then A.
            return regionsFilter.OrderBy(x => x.Ping).Select(x => x.Name).ToList();
        }

        /// <summary>
        /// Indicates if it has ping data of any region
        /// </summary>
        public static bool HasBestMultiplayerRegion()
        {
            // Mirrors the null-or-empty check in GetBestMultiplayerRegions, so a true result means
            // that method will return a list.
            if (m_profile.LocalSettings.Regions == null || m_profile.LocalSettings.Regions.Count == 0)
            {
                return false;
            }

            return true;
        }

        #endregion User Data

        #region Conquest
        /// <summary>
        /// Grants all post-match rewards in a fixed order: coins, XP, online rating, then club
        /// victory counters. It ends with an immediate save, so match results persist without a
        /// separate SaveProfileIfDirty call.
        /// </summary>
        public static void ProcessMatchResults(
              bool p_playerWon
            , float p_matchCompletionFactor
            , int p_playerGoals
            , int p_opponentGoals
            , CharacterModel p_captain
            , CharacterModel p_opponentCaptain
            , bool p_isLocalMultiplayer
            , bool p_isOnlineMultiplayer = false
            , bool p_isRankedMultiplayer = false
            , double p_opponentRating = 0d)
        {
            //---------COIN STUFF BELOW------
            ProgressionData.Reward totalRewards = ProgressionData.Instance.GetMatchBaseReward(p_playerWon, p_matchCompletionFactor, p_playerGoals, p_opponentGoals, p_isLocalMultiplayer);
            // The player's side is inferred from which team the MatchController marks as locally
            // controlled; when the left team is not local, the right side's prizes are used.
            FieldSide playerSide = (MatchController.LeftTeamControl == TeamControl.LocalPlayer) ? FieldSide.Left : FieldSide.Right;
            // Base and prize rewards are merged into one Reward before anything is granted, so a
            // single AddCoins call covers both.
            totalRewards += ProgressionData.Instance.GetMatchPrizesReward(playerSide);
            // Coins are granted first. AddXP is then called with the merged XP, and in local
            // multiplayer the opponent captain receives the same XP.
            AddCoins(totalRewards.Coins);

            //---------XP STUFF BELOW----
            AddXP(p_captain, totalRewards.Xp, p_isLocalMultiplayer ? p_opponentCaptain : CharacterModel.None);

            //--- ONLINE STUFF BELOW----
            if (p_isOnlineMultiplayer)
            {
                //playing online
                int gamesPlayed = p_isRankedMultiplayer ? m_profile.OnlineRankedGamesPlayed : m_profile.OnlineCasualGamesPlayed;
                // Ranked and casual ratings are tracked apart. This reads the chosen rating and
                // the game count before either is incremented below.
                double playerRating = p_isRankedMultiplayer ? GetPlayerRankedRating() : GetPlayerCasualRating();
                // RatingCalculator gets the game count from before this match, so the first online
                // game is rated with a count of 0.
                double newPlayerRating = RatingCalculator.UpdateRating(playerRating, p_opponentRating, p_playerWon, gamesPlayed);

                if (p_isRankedMultiplayer)
                {
                    // playing ranked mode
                    m_profile.PlayerRating = newPlayerRating;
                    // Marks the new ranked rating for sending, which makes SetPlayerAccountData
                    // keep the local rating instead of the server value.
                    m_profile.PendingRatingToSend = true;
                    
                    // player casual rating is always updated to prevent noobs from easily killing pros
                    m_profile.PlayerCasualRating = Mathf.Lerp((float)m_profile.PlayerCasualRating, (float)newPlayerRating, 0.7f);
                    // Casual rating is pulled 70% of the way toward the new ranked rating. For
                    // example, casual 1000 and new ranked 1200 give 1000 + 0.7 × 200 = 1140.
                    m_profile.OnlineRankedGamesPlayed++;
                }
                else
                {
                    // playing casual mode
                    m_profile.PlayerCasualRating = newPlayerRating;
                    // A casual game changes only the casual rating and count; the ranked rating is
                    // left alone.
                    m_profile.OnlineCasualGamesPlayed++;
                }
            }

            //---------CLUB STUFF BELOW-------------
            if (p_playerWon)
            {
                // Reads the stored club ID directly, so club victories are counted even if the
                // account flag is off, as long as the ID is non-negative.
                int playerClubId = m_profile.PlayerClubID;
                if (playerClubId >= 0)
                {
                    //only count victories ever
                    m_profile.TotalClubVictories++;
                    //only count victories for this season
                    m_profile.SeasonClubVictories++;

                    // The club victory signal is dispatched after both counters have been raised,
                    // so listeners see the new values.
                    OnClubMatchVictory.Dispatch(playerClubId);
                }
            }

            // Forces the dirty flag even if every step above left data untouched, so this call
            // always writes.
            m_profileIsDirty = true;
            SaveProfileIfDirty();
        }

        public static ProgressionData.Reward GetChampionshipBaseReward(List<ProgressionData.ChampionshipRewardType> pChampRewards)
        {
            // Builds a preview of the standing rewards without changing the profile. Each matching
            // entry assigns rather than adds, so a later coin or XP pack replaces an earlier one
            // of the same kind.
            var rewards = new ProgressionData.Reward();
            for (int i = 0; i < pChampRewards.Count; i++)
	        {
                switch (pChampRewards[i])
                {
                    case ProgressionData.ChampionshipRewardType.FirstPlaceCoinPack:
                        // Coin and XP values come from the ProgressionData tables, so changing a
                        // reward amount means editing that data, not this switch.
                        rewards.Coins = ProgressionData.Instance.ChampionshipFirstPlaceCoins;
                        break;
                    case ProgressionData.ChampionshipRewardType.SecondPlaceCoinPack:
                        rewards.Coins = ProgressionData.Instance.ChampionshipSecondPlaceCoins;                        
                        break;
                    case ProgressionData.ChampionshipRewardType.ThirdPlaceCoinPack:
                        rewards.Coins = ProgressionData.Instance.ChampionshipThirdPlaceCoins;
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstPlaceXPPack:
                        rewards.Xp = ProgressionData.Instance.ChampionshipFirstPlaceXP;
                        break;
                    case ProgressionData.ChampionshipRewardType.SecondPlaceXPPack:
                        rewards.Xp = ProgressionData.Instance.ChampionshipSecondPlaceXP;
                        break;
                    case ProgressionData.ChampionshipRewardType.ThirdPlaceXPPack:
                        rewards.Xp = ProgressionData.Instance.ChampionshipThirdPlaceXP;
                        break;
                }
	        }
            return rewards;
        }

        /// <summary>
        /// Returns only the first-win-ever coins and XP found in the list; standing rewards are
        /// ignored here.
        /// </summary>
        public static ProgressionData.Reward GetChampionshipFirstWinReward(List<ProgressionData.ChampionshipRewardType> pChampRewards)
        {
            var rewards = new ProgressionData.Reward();
            for (int i = 0; i < pChampRewards.Count; i++)
            {
                switch (pChampRewards[i])
                {
                    case ProgressionData.ChampionshipRewardType.FirstWinEverCoinPack:
                        rewards.Coins = ProgressionData.Instance.ChampionshipFirstWinEverCoins;
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstWinEverXPPack:
                        rewards.Xp = ProgressionData.Instance.ChampionshipFirstWinEverXP;
                        break;
                }
            }
            return rewards;
        }

        /// <summary>
        /// Returns only the first-captain-win coins and XP; other reward types in the list are
        /// ignored.
        /// </summary>
        public static ProgressionData.Reward GetChampionshipFirstCaptainWinReward(List<ProgressionData.ChampionshipRewardType> pChampRewards)
        {
            var rewards = new ProgressionData.Reward();
            for (int i = 0; i < pChampRewards.Count; i++)
            {
                switch (pChampRewards[i])
                {
                    case ProgressionData.ChampionshipRewardType.FirstCaptainWinCoinPack:
                        rewards.Coins = ProgressionData.Instance.ChampionshipFirstCaptainWinCoins;
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstCaptainWinXPPack:
                        rewards.Xp = ProgressionData.Instance.ChampionshipFirstCaptainWinXP;
                        break;
                }
            }
            return rewards;
        }

        /// <summary>
        /// Returns the IDs of non-currency rewards for display: the stadium as its enum name and
        /// each exclusive item as its item ID.
        /// </summary>
        public static List<string> GetChampionshipUnlockableRewards(List<ProgressionData.ChampionshipRewardType> pChampRewards, CharacterModel pCaptain)
        {
            var rewards = new List<string>();
            for (int i = 0; i < pChampRewards.Count; i++)
            {
                switch (pChampRewards[i])
                {
                    case ProgressionData.ChampionshipRewardType.StadiumUnlock:
                        rewards.Add(ProgressionData.Instance.ChampionshipFirstWinUnlockableStadium.ToString());
                        break;
                    case ProgressionData.ChampionshipRewardType.ExclusiveCaptainAttachable:
                        // Uses the shared scratch list, whose contents are copied into the result
                        // before returning, so the list handed back does not change when the
                        // scratch list is reused.
                        m_outUnlockedItemIDs.Clear();
                        ProgressionData.Instance.GetChampionshipAttachablesForCaptain(pCaptain, m_outUnlockedItemIDs);
                        for (int j = 0; j < m_outUnlockedItemIDs.Count; ++j)
                        {
                            rewards.Add(m_outUnlockedItemIDs[j]);
                        }
                        break;
                }
            }
            return rewards;
        }

        /**
         * Gets rewards achieved when the player finishes a championship
         */
        public static List<ProgressionData.ChampionshipRewardType> GetChampionshipRewards(int pPlayerStanding, CharacterModel pCaptain)
        {
            // Computes the same first-win flags as ProcessChampionshipFinished, so the rewards
            // shown match those later granted for the same standing and profile state.
            var captainData = m_profile.GetCaptainData(pCaptain);
            bool isFirstChampWin = captainData.TotalChampionshipVictories == 0;
            // True only when no captain has any championship victory counted yet.
            bool isFirstWinEver = GetTotalNumberOfChampionshipsFinished() == 0;

            List<ProgressionData.ChampionshipRewardType> result = new List<ProgressionData.ChampionshipRewardType>();
            // Fills a new list each call, so the caller owns the result, unlike the shared list
            // used by ProcessChampionshipFinished.
            ProgressionData.Instance.GetChampionshipRewards(pPlayerStanding, isFirstChampWin, isFirstWinEver, result);            
            return result;
        }

        /**
         * Includes prizes obtained by the standing on the championship and also items obtained for for the first win for that champion (based on pCaptain parameter)
         */
        public static void ProcessChampionshipFinished(int p_playerStanding, CharacterModel p_captain)
        {            
            // The first-win flags are read before the medal counters below change, so they
            // describe the state before this championship.
            var captainData = m_profile.GetCaptainData(p_captain);
            bool isFirstChampWin = captainData.TotalChampionshipVictories == 0;
            bool isFirstWinEver = GetTotalNumberOfChampionshipsFinished() == 0;
            
            //helper method to calculate rewards and avoid gc alloc
            m_outChampRewards.Clear();
            // The reward list is computed even for standings outside 1 to 3, but it is then
            // dropped by the early return in the switch below.
            ProgressionData.Instance.GetChampionshipRewards(p_playerStanding, isFirstChampWin, isFirstWinEver, m_outChampRewards);

            // Only places 1, 2 and 3 add a medal and go on to rewards; for example, a standing of
            // 4 returns here with nothing granted.
            switch (p_playerStanding)
            {
                case 1:
                    captainData.GoldChampionshipVictories++;
                    break;
                case 2:
                    captainData.SilverChampionshipVictories++;
                    break;
                case 3:
                    captainData.BronzeChampionshipVictories++;
                    break;
                default:
                    return;
            }

            //loop over the rewards and add the awards
            for (int i = 0; i < m_outChampRewards.Count; i++)
            {
                switch (m_outChampRewards[i])
                {
                    case ProgressionData.ChampionshipRewardType.StadiumUnlock:
                        // Owned stadiums are skipped by UnlockStadium; a prize is given without charging its price.
                        UnlockStadium(ProgressionData.Instance.ChampionshipFirstWinUnlockableStadium, false);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstPlaceCoinPack:
                        AddCoins(ProgressionData.Instance.ChampionshipFirstPlaceCoins);
                        break;
                    case ProgressionData.ChampionshipRewardType.SecondPlaceCoinPack:
                        AddCoins(ProgressionData.Instance.ChampionshipSecondPlaceCoins);
                        break;
                    case ProgressionData.ChampionshipRewardType.ThirdPlaceCoinPack:
                        AddCoins(ProgressionData.Instance.ChampionshipThirdPlaceCoins);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstWinEverCoinPack:
                        AddCoins(ProgressionData.Instance.ChampionshipFirstWinEverCoins);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstCaptainWinCoinPack:
                        AddCoins(ProgressionData.Instance.ChampionshipFirstCaptainWinCoins);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstPlaceXPPack:
                        AddXP(p_captain, ProgressionData.Instance.ChampionshipFirstPlaceXP);
                        break;
                    case ProgressionData.ChampionshipRewardType.SecondPlaceXPPack:
                        AddXP(p_captain, ProgressionData.Instance.ChampionshipSecondPlaceXP);
                        break;
                    case ProgressionData.ChampionshipRewardType.ThirdPlaceXPPack:
                        AddXP(p_captain, ProgressionData.Instance.ChampionshipThirdPlaceXP);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstWinEverXPPack:
                        AddXP(p_captain, ProgressionData.Instance.ChampionshipFirstWinEverXP);
                        break;
                    case ProgressionData.ChampionshipRewardType.FirstCaptainWinXPPack:
                        AddXP(p_captain, ProgressionData.Instance.ChampionshipFirstCaptainWinXP);
                        break;
                    case ProgressionData.ChampionshipRewardType.ExclusiveCaptainAttachable:
                        // Each exclusive item goes through AddUnlockableItem, which skips IDs
                        // already owned and adds a shop notification for new ones.
                        m_outUnlockedItemIDs.Clear();
                        ProgressionData.Instance.GetChampionshipAttachablesForCaptain(p_captain, m_outUnlockedItemIDs);
                        for (int j = 0; j < m_outUnlockedItemIDs.Count; ++j)
                        {
                            AddUnlockableItem(m_outUnlockedItemIDs[j]);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        /**
         * Rewards type currency named coin. Only valid to game mode currency. For sale items there is other luxury currency called hats
         */
        public static void AddCoins(int p_coins)
	    {
            // Lifetime gold statistics move by the same amount, including negative values, since
            // the amount is passed through unchanged.
            UpdateGoldStatistics(p_coins);
		    // No bounds are checked, so a negative argument lowers the balance and can take it
		    // below zero.
		    m_profile.Coins += p_coins;
            m_profileIsDirty = true;
	    }

	    /// <summary>
	    /// Applies the same XP to the player profile and to one or two captains, first granting any
	    /// coin packs from the levels this gain reaches.
	    /// </summary>
	    public static void AddXP(CharacterModel pCaptain, int pValue, CharacterModel pLocalMultiplayerOpponentCaptain = CharacterModel.None)
        {		
		    // handle level up prizes
		    List<ProgressionData.LevelUnlockType> levelUnlocks = new List<ProgressionData.LevelUnlockType>();
		    // These lists are new on each call; the item IDs collected into the second list are
		    // not acted on in this method.
		    List<string> attachableItemIDs = new List<string>();
		    // Must run before PlayerXP is raised below, because the level-up check compares stored
		    // XP with stored XP plus pValue.
		    GetPlayerLevelUnlocks(pValue, levelUnlocks, attachableItemIDs);
		    // Player and captain unlocks go into the same list, so a coin pack from each source is
		    // granted once per entry.
		    GetCaptainLevelUnlocks(pValue, pCaptain, levelUnlocks, attachableItemIDs);

		    // Only coin pack unlocks are acted on here; other unlock types in the list are ignored
		    // by this switch.
		    for (int i = 0; i < levelUnlocks.Count; i++) 
		    {
			    switch (levelUnlocks[i])
			    {
					case ProgressionData.LevelUnlockType.SmallCoinsPack:
					        AddCoins(ProgressionData.Instance.SmallCoinsPackSize);
					        break;					
					case ProgressionData.LevelUnlockType.MediumCoinsPack:
					        AddCoins(ProgressionData.Instance.MediumCoinsPackSize);
					        break;					
					case ProgressionData.LevelUnlockType.BigCoinsPack:
					        AddCoins(ProgressionData.Instance.BigCoinsPackSize);
					        break;			
				}
		    }

		    // bonus xp for all the player profile
		    m_profile.PlayerXP += pValue;

		    // bonus xp for the captain that just played
		    m_profile.GetCaptainData(pCaptain).CaptainXP += pValue;

		    // bonus xp for the captain that may have played in local multiplayer
		    if (pLocalMultiplayerOpponentCaptain != CharacterModel.None) 
		    {
			    // Used only for local multiplayer, where the second captain gets the same XP; no
			    // level-up coin packs are checked for that captain.
			    m_profile.GetCaptainData(pLocalMultiplayerOpponentCaptain).CaptainXP += pValue;
		    }
		    
            // Stored XP changes only, without a save; the caller decides when to persist.
            m_profileIsDirty = true;
	    }

        /// <summary>
        /// Equips a single item on a captain. Removes any other item from the same slot.
        /// </summary>
        public static void EquipAttachableItem(CharacterModel p_captain, string p_item)
        {
            // The list is edited in place, so changes land directly in the captain's stored data.
            List<string> equippedItems = m_profile.GetCaptainData(p_captain).EquippedAttachableItems;
            // Already equipped items return early, before any ownership check or dirty mark.
            if (equippedItems.Contains(p_item))
            {
                //trying to equip already-equipped item, do nothing.
                return;
            }

            // Ownership covers permanent and rented items alike, through HasAttachableItem.
            if (!HasAttachableItem(p_item))
            {
                //cannot equip item because player doesn't have it.
                return;
            }

            AttachableItemCategory itemSlot = AttachableItemData.GetItemCategory(p_item);
            // Removes whatever already occupies the new item's category, which keeps at most one
            // equipped item per category for this captain.
            equippedItems.RemoveAll((string p) => AttachableItemData.GetItemCategory(p) == itemSlot);
            equippedItems.Add(p_item);

            m_profileIsDirty = true;
        }

        public static string GetAttachableItemInSlot(CharacterModel p_captain, AttachableItemCategory p_slot)
        {
            List<string> equippedItems = m_profile.GetCaptainData(p_captain).EquippedAttachableItems;
            // Returns null when nothing in that category is equipped, since List.Find yields the
            // default value for strings.
            return equippedItems.Find((string id)=> AttachableItemData.GetItemCategory(id) == p_slot);
        }

        public static bool IsRecentlyObtainedItem(string p_itemId)
        {
            // Null or empty IDs are never treated as new.
            if (string.IsNullOrEmpty(p_itemId))
            {
                return false;
            }

            return m_profile.RecentlyObtainedItems.Contains(p_itemId);
        }

        /// <summary>
        /// Unequips an item from a captain.
        /// </summary>
        public static void UnequipAttachableItem(CharacterModel p_captain, string p_item)
        {
            // An item that is not equipped returns early without marking the profile dirty.
            List<string> equippedItems = m_profile.GetCaptainData(p_captain).EquippedAttachableItems;
            if (!equippedItems.Contains(p_item))
            {
                //trying to unequip not-equipped item, do nothing.
                return;
            }

            equippedItems.Remove(p_item);

            m_profileIsDirty = true;
        }

        public static void UnequipAttachableItem(CharacterModel p_captain, AttachableItemCategory p_slot)
        {
            List<string> equippedItems = m_profile.GetCaptainData(p_captain).EquippedAttachableItems;
            // Removes every equipped item of that category; the profile is marked dirty even if
            // nothing was removed.
            equippedItems.RemoveAll((string id) => AttachableItemData.GetItemCategory(id) == p_slot);

            m_profileIsDirty = true;
        }

        /// <summary>
        /// Attempts to obtain an attachable item for the player.
        /// If the player doesn't have enough resources, method will return false.
        /// The item will be gotten for free if p_forceUnlock is true.
        /// </summary>
        /// <param name="p_item">The attachable item descriptor.</param>
        /// <param name="p_forceUnlock">Gets the item for free if it's true.</param>
        /// <returns></returns>
        public static bool UnlockAttachableItem(AttachableItemDescriptor p_item, bool p_forceUnlock = false)
        {
            // A descriptor without an ID is refused before any other check, forced or not.
            if (string.IsNullOrEmpty(p_item.ItemID))
            {
                return false;
            }

            // A forced unlock ignores ownership, prerequisites and cost, and always returns true;
            // for a rentable item it grants a rental from now.
            if (p_forceUnlock)
            {
                ForceUnlockItem(p_item);
                return true;
            }

            // Already owned items report success without charging coins again.
            if (HasAttachableItem(p_item.ItemID))
            {
                return true;
            }

            // Prerequisites and the coin balance are checked together here; methods other than
            // Gold and Rentable are refused before reaching the switch below.
            if (!CanUnlockAttachableItem(p_item))
            {
                return false;
            }

            switch (p_item.UnlockMethod)
            {
                case AttachableItemUnlockMethod.Gold:
                    // The balance is checked again right before charging, so coins are subtracted
                    // only when they cover the cost.
                    if (m_profile.Coins >= p_item.Cost)
                    {
                        AddUnlockableItem(p_item.ItemID);
                        // The item is added before coins are deducted; AddUnlockableItem marks the
                        // profile dirty, which covers this balance change.
                        m_profile.Coins -= p_item.Cost;
                        return true;
                    }
                    break;
                case AttachableItemUnlockMethod.Rentable:
                    if (m_profile.Coins >= p_item.Cost)
                    {
                        // The rental runs RentDuration hours from now. If the item is already
                        // rented, the later of the two expiry dates is kept.
                        AddRentableItem(p_item.ItemID, TimeSpan.FromHours(p_item.RentDuration));
                        m_profile.Coins -= p_item.Cost;
                        return true;
                    }
                    break;
                default:
                    // Only reachable for unlock methods that CanUnlockAttachableItem accepted
                    // without a case here.
                    Debug.LogWarning("[ProfileFacade::UnlockAttachableItem] Unlock method not supported by this function: " + p_item.UnlockMethod);
                    return false;
            }

            return false;
        }

        private static void ForceUnlockItem(AttachableItemDescriptor p_itemData)
        {
            // Rentable items become rentals with their normal duration; every other unlock method
            // becomes a permanent item.
            if (p_itemData.UnlockMethod == AttachableItemUnlockMethod.Rentable)
            {
                AddRentableItem(p_itemData.ItemID, TimeSpan.FromHours(p_itemData.RentDuration));
            }
            else
            {
                AddUnlockableItem(p_itemData.ItemID);
            }
        }

        private static void AddUnlockableItem(string p_itemId)
        {
            // Duplicates and empty IDs are ignored, so neither the item list nor the notifications
            // get repeated entries.
            if (string.IsNullOrEmpty(p_itemId) || m_profile.AttachableItems.Contains(p_itemId))
            {
                return;
            }

            m_profile.AttachableItems.Add(p_itemId);
            // A newly added item is also put in the notification list, which
            // IsRecentlyObtainedItem reads.
            AddItemNotification(p_itemId);

            m_profileIsDirty = true;
        }

        private static void AddRentableItem(string p_itemId, TimeSpan p_duration)
        {
            // The duration is added to the current UTC time, then converted to a stored timestamp
            // in the overload below.
            AddRentableItem(p_itemId, DateTime.UtcNow + p_duration);
        }

        private static void AddRentableItem(string p_itemId, DateTime p_expirationDate)
        {
            if (string.IsNullOrEmpty(p_itemId))
            {
                return;
            }

            // check if we already have it - if it is not found, add it
            SuperstarSoccerProfile.RentableItemData rent = m_profile.RentedItems.Find((SuperstarSoccerProfile.RentableItemData rent_) => String.Equals(rent_.ItemId, p_itemId, StringComparison.InvariantCultureIgnoreCase));
            // Matching is case-insensitive, so "Hat" and "hat" refer to the same rental.
            if (rent == null)
            {
                rent = new SuperstarSoccerProfile.RentableItemData()
                {
                    ItemId = p_itemId,
                    ExpirationDate = SuperstarSoccerProfile.DateTimeToTimestamp(p_expirationDate)
                };
                // Only a new rental triggers a notification; extending one that exists does not.
                m_profile.RentedItems.Add(rent);
                AddItemNotification(p_itemId);
            }
            else
            {
                // update expiration date - select the furthest date possible between the ones available
                int newDate = SuperstarSoccerProfile.DateTimeToTimestamp(p_expirationDate);
                int lastDate = rent.ExpirationDate;
                // The expiry never moves earlier. For example, a stored expiry of 5000 and a new
                // one of 4000 keeps 5000; a new 6000 replaces it.
                rent.ExpirationDate = Mathf.Max(newDate, lastDate);
            }

            m_profileIsDirty = true;
        }

        public static void RemoveRentableItem(string p_itemID)
        {
            // Removes every rental entry with this exact ID, and first unequips it from every
            // captain.
            int count = m_profile.RentedItems.Count;
            // Walks backwards so that RemoveAt does not shift entries that are still to be
            // visited.
            for (int i = count - 1; i >= 0; i--)
            {
                if (m_profile.RentedItems[i].ItemId == p_itemID)
                {
                    for (int j = 0; j < m_profile.Captains.Count; j++)
                    {
                        // Unequipped from every captain, so no captain keeps wearing an item the
                        // player no longer holds.
                        UnequipAttachableItem(m_profile.Captains[j].Captain, m_profile.RentedItems[i].ItemId);
                    }
                    m_profile.RentedItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Adds a recently obtained item to the notification list.
        /// Items added here will be sent to the UI as notifications inside the ShopPanel so the player can see them as new items he has gotten
        /// </summary>
        private static void AddItemNotification(string p_itemId)
        {
            if (string.IsNullOrEmpty(p_itemId) || m_profile.RecentlyObtainedItems.Contains(p_itemId))
            {
                return;
            }

            m_profile.RecentlyObtainedItems.Add(p_itemId);
            m_profileIsDirty = true;
        }

        public static bool HasRentedItem(string p_intemId)
        {
            // Uses exact string equality, unlike the case-insensitive lookups in HasAttachableItem
            // and AddRentableItem.
            for (int i = 0; i < m_profile.RentedItems.Count; i++)
            {
                if (m_profile.RentedItems[i].ItemId == p_intemId)
                {
                    return true;
                }
            }

            return false;
        }

        public static DateTime GetRentedItemExpirationDate(string p_itemId)
        {
            SuperstarSoccerProfile.RentableItemData itemData = m_profile.RentedItems.Find((SuperstarSoccerProfile.RentableItemData item) => String.Equals(item.ItemId, p_itemId, StringComparison.InvariantCultureIgnoreCase));
            // An item that is not rented reports the current time, so any countdown shown for it
            // reads zero.
            return itemData == null ? DateTime.UtcNow : SuperstarSoccerProfile.TimestampToDateTime(itemData.ExpirationDate);
        }

        /// <summary>
        /// Evaluates all owned rentable items, checking for expired ones.
        /// Remove expired items and unequips them from captains.
        /// This method should only be called when the game returns from suspended state.
        /// </summary>
        public static void EvaluateRentableItems()
        {
            // The current time is taken once, so all rentals are compared against the same moment.
            int count = m_profile.RentedItems.Count;
            DateTime current = DateTime.UtcNow;

            for (int i = count - 1; i >= 0; i--)
            {
                // A rental expires at its stored expiry time: when current time equals expiry, it
                // is removed.
                if (current >= SuperstarSoccerProfile.TimestampToDateTime(m_profile.RentedItems[i].ExpirationDate))
                {
                    for (int j = 0; j < m_profile.Captains.Count; j++)
                    {
                        UnequipAttachableItem(m_profile.Captains[j].Captain, m_profile.RentedItems[i].ItemId);
                    }
                    m_profile.RentedItems.RemoveAt(i);
                }
            }
        }

        /// <summary>
        /// Removes an item from the list of recently obtained items.
        /// Removing the item is important because there's no point of notifying the player that he still has items to "see".
        /// </summary>
        public static void SetSeenItem(string p_itemId)
        {
            if (string.IsNullOrEmpty(p_itemId))
            {
                return;
            }
            // Removing an ID that is not present leaves the list unchanged.
            m_profile.RecentlyObtainedItems.Remove(p_itemId);
        }

        public static bool UnlockCaptain(CharacterModel p_captain, bool p_checkCoins = true)
        {
            // An already unlocked captain returns false, so false can mean either already owned or
            // not affordable.
            if (HasCaptain(p_captain))
            {
                return false;
            }
            
            ProgressionData.CaptainData captainData = ProgressionData.Instance.GetCaptainData(p_captain);
            if (captainData == null)
            {
                return false;
            }

            // With coin checking off, the captain is granted for free, as the cheat methods and
            // rewards do.
            if (p_checkCoins)
            {
                if (m_profile.Coins < captainData.UnlockPrice)
                {
                    return false;
                }

                m_profile.Coins -= captainData.UnlockPrice;
            }

            // The unlock flag is set on the captain's stored data only after the price has been
            // taken or waived.
            m_profile.GetCaptainData(p_captain).IsUnlocked = true;
            m_profileIsDirty = true;
            return true;
        }

        public static bool UnlockStadium(StadiumModel p_stadium, bool p_checkCoins = true)
        {
            // Owned stadiums return false without charging, which lets reward code call this
            // without checking ownership first.
            if (HasStadium(p_stadium))
            {
                return false;
            }

            ProgressionData.StadiumData stadiumData = ProgressionData.Instance.GetStadiumData(p_stadium);
            if (stadiumData == null)
            {
                return false;
            }
            // The price is checked and subtracted only when p_checkCoins is true; false grants the
            // stadium for free.
            if (p_checkCoins)
            {
                if (m_profile.Coins < stadiumData.UnlockPrice)
                {
                    return false;
                }

                m_profile.Coins -= stadiumData.UnlockPrice;
            }

            // Stadiums are stored in a list, and the ownership check above keeps each stadium in
            // it only once.
            m_profile.Stadiums.Add(p_stadium);
            m_profileIsDirty = true;
            return true;
        }

        /// <summary>
        /// Clears the online account data of the player.
        /// </summary>
        public static void ClearOnlineAccount()
        {
            m_profile.HasOnlineAccount = false;
            // Both fields are reset, so HasOnlineAccount and GetPlayerAccountID then report no
            // account.
            m_profile.PlayerAccountID = string.Empty;
            m_profileIsDirty = true;
        }

        /// <summary>
        /// Sets the AccountID for the player profile and marks the profile as dirty.
        /// Use SetPlayerAccountData to set the full player data as well.
        /// </summary>
        /// <param name="p_accountID">The account identifier.</param>
        public static void SetPlayerAccountID(string p_accountID)
        {
            m_profile.PlayerAccountID = p_accountID;
            m_profileIsDirty = true;
        }

        /// <summary>
        /// If the player still hasn't sent info on about a ranked rating to PS, this will mark the flag. In this state, whenever we get data from PS the player rating will not be updated for now, since we have a local version of it stored that is considered more up-to-date.
        /// If the flag is false, player will get data from PS to determine his rating.
        /// </summary>
        public static bool IsPendingRatingSend()
        {
            return m_profile.PendingRatingToSend;
        }

        /// <summary>
        /// If the player still hasn't sent info about a club to PS, this will mark the flag. In this state, whenever we get data from PS the clubID will not be updated for now, since we have a local version of it stored that is considered more up-to-date
        /// If the flag is false, the player will get data from PS to determine his current club
        /// </summary>
        public static bool IsPendingClubSend()
        {
            // The pending flag counts only while the stored club ID is between 0 and 4. Outside
            // that range, the next SetPlayerAccountData takes the server's club ID.
            return m_profile.PendingClubToSend && m_profile.PlayerClubID >= 0 && m_profile.PlayerClubID <= 4;
        }
		
        public static void SetPlayerAccountData(string p_name, double p_rating, int p_ranking, int p_clubID, bool p_forceRatingUpdate = false)
        {
            m_profile.HasOnlineAccount = true;
            m_profile.PlayerName = p_name;
            m_profile.PlayerRanking = p_ranking;

            // update these values only if there's no pending work on PS
            if (p_forceRatingUpdate)
            {
                // A forced update clears the pending flag first, so the check below lets the
                // server rating replace the local one.
                m_profile.PendingRatingToSend = false;
            }

            // Server rating wins only when no local ranked rating is waiting to be sent.
            if (!IsPendingRatingSend())
            {
                // we are not sending data to PS right now, so the server wins
                m_profile.PendingRatingToSend = false;
                m_profile.PlayerRating = p_rating;
            }

            // The club ID follows the same rule: the server value wins unless a local change is
            // waiting to be sent.
            if (!IsPendingClubSend())
            {
                // we are not sending data to PS right now, so the server wins
                m_profile.PendingClubToSend = false;
                m_profile.PlayerClubID = p_clubID;
            }

            m_profileIsDirty = true;
        }

        public static void ClearPendingClubSend()
        {
            m_profile.PendingClubToSend = false;
            m_profileIsDirty = true;
        }

        /// <summary>
        /// Marks all the profile values that need to be sent to the PS in the next Login/Connect call
        /// </summary>
        public static void ChangeClub(int p_newClub)
        {
            // if the new club is the same as the current (possible bug) just ignore it.
            if (m_profile.PlayerClubID == p_newClub)
            {
                return;
            }

            // An actual change resets both victory counters and flags the new club for sending.
            m_profile.PlayerClubID = p_newClub;
            m_profile.PendingClubToSend = true;
            // Victory counters start from zero for the new club, so wins counted for the old club
            // do not carry over.
            m_profile.TotalClubVictories = 0;
            m_profile.SeasonClubVictories = 0;

            // player cannot be counted as a club champion this season.
            if (ProfilePlatformSync.ClubsDataIsSet && ProfilePlatformSync.CurrentWeekClubInfo != null)
            {
                // Storing the current season makes IsCurrentClubChampion return false for the rest
                // of this season, even if the new club was last season's champion.
                m_profile.LastSeasonClubChanged = ProfilePlatformSync.CurrentWeekClubInfo.season;
            }
            m_profileIsDirty = true;
        }

        #endregion Conquest

        #region Statistics
        public static void UpdateCaptainStatistics(CharacterModel p_captain, bool p_victory, int p_goalsScored)
        {
            // Statistics are fetched from the profile and edited in place; this records one game,
            // an optional win, goals scored and the time played.
            SuperstarSoccerProfile.CaptainStats currentCaptainStats = m_profile.GetCaptainStats(p_captain);
            if (p_victory) { currentCaptainStats.Victories += 1; }
            currentCaptainStats.GamesPlayed += 1;
            currentCaptainStats.Goals += p_goalsScored;
            // Stored as an integer timestamp; GetFavoriteCaptainStats uses it to break ties in
            // victories.
            currentCaptainStats.LastTimePlayed = SuperstarSoccerProfile.DateTimeToTimestamp(DateTime.UtcNow);

        	m_profileIsDirty = true;
        }
        
        public static void UpdateStadiumStatistics(StadiumModel p_stadium, bool p_victory)
        {
            // Same pattern as the captain version, without goals.
            SuperstarSoccerProfile.StadiumStats currentStadiumStats = m_profile.GetStadiumStats(p_stadium);
            if (p_victory) { currentStadiumStats.Victories += 1; }
            currentStadiumStats.GamesPlayed += 1;
            currentStadiumStats.LastTimePlayed = SuperstarSoccerProfile.DateTimeToTimestamp(DateTime.UtcNow);

            m_profileIsDirty = true;
        }

        private static void UpdateGoldStatistics(int p_additionalGold)
        {
            // Called from AddCoins with the same amount, so lifetime gold follows every coin
            // change, spending excluded since purchases subtract from Coins directly.
            m_profile.MiscStats.LifetimeGold += p_additionalGold;

            m_profileIsDirty = true;
        }
	    
        public static void UpdateOvertimeStatistics(int p_overtimeGoals)
        {
            m_profile.MiscStats.OvertimeGoals += p_overtimeGoals;

            m_profileIsDirty = true;
        }

        public static void UpdateMiscStatistics(int p_shotsOnGoal)
        {
            m_profile.MiscStats.ShotsOnGoal += p_shotsOnGoal;

            m_profileIsDirty = true;
        }

        public static void UpdateStarBallStatistics(int p_starballGoals, int p_starballActivations)
        {
            m_profile.MiscStats.StarBallGoals += p_starballGoals;
            m_profile.MiscStats.StarBallActivations += p_starballActivations;

            m_profileIsDirty = true;
        }

        public static void UpdateSpecialMoveStatistics(int p_specialMoveActivations)
        {
            m_profile.MiscStats.SpecialMoveActivations += p_specialMoveActivations;

            m_profileIsDirty = true;
        }

        public static SuperstarSoccerProfile.MiscelaneousStats GetMiscStats()
        {
            return DeepCopy.Copy<SuperstarSoccerProfile.MiscelaneousStats>(m_profile.MiscStats);
        }

        public static SuperstarSoccerProfile.CaptainStats GetFavoriteCaptainStats()
        {
            // Both start at zero, so any entry with a win or a positive last-played time can
            // become the favourite; an empty list gives null.
            int victories = 0;
            int lastTimePlayed = 0;
            CharacterModel favorite = CharacterModel.None;

            for (int i = 0; i < m_profile.PerCaptainStats.Count; i++)
            {
                SuperstarSoccerProfile.CaptainStats cstats = m_profile.PerCaptainStats[i];
                // More victories win, and equal victories go to the entry played more recently.
                // For example, entries with 3 wins at time 100 and 3 wins at time 200 choose the
                // second.
                if (cstats.Victories > victories || (cstats.Victories == victories && cstats.LastTimePlayed > lastTimePlayed))
                {
                    victories = cstats.Victories;
                    lastTimePlayed = cstats.LastTimePlayed;
                    favorite = cstats.Captain;
                }
            }

            // Returns null when no entry beat the starting values, otherwise the stored stats for
            // the chosen captain, looked up again by captain.
            return (favorite != CharacterModel.None) ? GetCaptainStatsCopy(favorite) : null;
        }

        public static SuperstarSoccerProfile.StadiumStats GetFavoriteStadiumStats()
        {
            int victories = 0;
            int lastTimePlayed = 0;
            StadiumModel favorite = StadiumModel.None;

            for (int i = 0; i < m_profile.PerStadiumStats.Count; i++)
            {
                SuperstarSoccerProfile.StadiumStats cstats = m_profile.PerStadiumStats[i];
                // Uses the same rule as the captain version: most victories, with ties broken by
                // most recent play.
                if (cstats.Victories > victories || (cstats.Victories == victories && cstats.LastTimePlayed > lastTimePlayed))
                {
                    victories = cstats.Victories;
                    lastTimePlayed = cstats.LastTimePlayed;
                    favorite = cstats.Stadium;
                }
            }

            return (favorite != StadiumModel.None) ? GetStadiumStatsCopy(favorite) : null;
        }

        public static int GetTotalNumberOfGoals()
        {
            int sum = 0;
            m_profile.PerCaptainStats.ForEach(delegate(SuperstarSoccerProfile.CaptainStats stats) { sum += stats.Goals; });
            return sum;
        }

        public static int GetTotalNumberOfVictories()
        {
            int sum = 0;
            m_profile.PerCaptainStats.ForEach(delegate(SuperstarSoccerProfile.CaptainStats stats) { sum += stats.Victories;});
            return sum;
        }

        public static int GetNumberOfCaptainsWithGoldTrophies()
        {
            int sum = 0;
            // Counts captains with at least one gold medal, not the number of medals; a captain
            // with 3 golds adds 1.
            m_profile.Captains.ForEach(delegate(SuperstarSoccerProfile.CaptainData captain) { sum += (captain.GoldChampionshipVictories > 0) ? 1 : 0; });
            return sum;
        }

        public static int GetNumberOfOwnedPermanentItems()
        {
            int sum = 0;
            // Counts only permanently owned items whose descriptor is marked permanent; rentals
            // are not in AttachableItems and are never counted.
            m_profile.AttachableItems.ForEach(delegate(string item) { sum += AttachableItemData.GetItem(item).IsPermanent ? 1 : 0; });
            return sum;
        }

        private static SuperstarSoccerProfile.CaptainStats GetCaptainStatsCopy(CharacterModel p_captain)
        {
            return DeepCopy.Copy<SuperstarSoccerProfile.CaptainStats>(m_profile.GetCaptainStats(p_captain));
        }

        private static SuperstarSoccerProfile.StadiumStats GetStadiumStatsCopy(StadiumModel p_stadium)
        {
            return DeepCopy.Copy<SuperstarSoccerProfile.StadiumStats>(m_profile.GetStadiumStats(p_stadium));
        }
        #endregion Statistics

        #region Local Settings

	    public static void SetSelectedInputScheme(InputSchemeConfig p_inputScheme)
        {
	        m_profile.LocalSettings.InputScheme = p_inputScheme;
            m_profileIsDirty = true;
        }

        public static void SetInputLeftHandedness(bool p_isLeftHanded)
        {
	        m_profile.LocalSettings.IsLeftHanded = p_isLeftHanded;
            m_profileIsDirty = true;
        }

        public static void SetMusicSettings(bool p_musicOn, float p_musicVolume)
        {
	        m_profile.LocalSettings.MusicOn = p_musicOn;
	        m_profile.LocalSettings.MusicVolume = p_musicVolume;
            m_profileIsDirty = true;
        }

        public static void SetSoundEffectsSettings(bool p_effectsOn, float p_effectsVolume)
        {
	        m_profile.LocalSettings.EffectsOn = p_effectsOn;
	        m_profile.LocalSettings.EffectsVolume = p_effectsVolume;
            m_profileIsDirty = true;
        }

        public static void SetNarratorSettings(bool p_narratorOn, float p_narratorVolume)
        {
            m_profile.LocalSettings.NarratorOn = p_narratorOn;
            m_profile.LocalSettings.NarratorVolume = p_narratorVolume;
            m_profileIsDirty = true;
        }

        public static void SetSelectedLanguage(string p_language)
        {
            var ret = TextLocalization.SelectLanguage(p_language);

            if (ret)
            {
                m_profile.LocalSettings.SelectedLanguage = p_language;
                m_profileIsDirty = true;
            }
        }

        public static void SetDefaultTeamFormationForPlayer(FieldSide p_team, TeamFormation p_formation)
        {
            if (p_team == FieldSide.Left)
            {
                m_profile.DefaultLeftTeam.CopyFrom(p_formation);
            }
            else
            {
                m_profile.DefaultRightTeam.CopyFrom(p_formation);
            }

            m_profileIsDirty = true;
        }

        public static void SetDefaultTeamFormationForAI(TeamFormation p_formation)
        {
            m_profile.DefaultAITeam.CopyFrom(p_formation);

            m_profileIsDirty = true;
        }

        #endregion Local Settings

        #region Cheats

        public static void UnlockAllCaptains()
        {
            foreach (CharacterModel captain in CharacterEnums.AllCaptains)
            {
                // Passing false for coin checking grants each captain for free; captains already
                // owned are skipped by UnlockCaptain.
                UnlockCaptain(captain, false);
            }
        }

        public static void UnlockAllStadiums()
        {
            foreach (StadiumModel stadium in MatchEnums.AllStadiums)
            {
                // Passing false for coin checking grants each stadium for free; stadiums already
                // owned are skipped by UnlockStadium.
                UnlockStadium(stadium, false);
            }
        }

        public static void UnlockAllItems()
        {
            List<AttachableItemDescriptor> maskItems = new List<AttachableItemDescriptor>();
            foreach (AttachableItemCategory slot in System.Enum.GetValues(typeof(AttachableItemCategory)))
            {
                maskItems.Clear();
                AttachableItemData.GetItems(slot, maskItems);

                for (int i = 0; i < maskItems.Count; i++)
                {
                    // Forced unlock turns rentable items into rentals running for their normal
                    // duration from now, while the rest become permanent.
                    UnlockAttachableItem(maskItems[i], true);
                }
            }
        }

        #endregion Cheats

        #region Championship

        public static void SaveChampionship(SinglePlayerChampionshipModel p_championship)
        {
            if (p_championship == null)
            {
                m_profile.CurrentChampionship = null;
            }
            else
            {
                m_profile.CurrentChampionship = DeepCopy.Copy<SinglePlayerChampionshipModel>(p_championship);
            }
        }

        public static SinglePlayerChampionshipModel GetChampionship()
        {
            // A stored championship without any matches is reported as none, so callers see null
            // in all three cases.
            if (m_profile.CurrentChampionship == null || m_profile.CurrentChampionship.AllMatches == null || m_profile.CurrentChampionship.AllMatches.Count == 0)
            {
                return null;
            }

            return DeepCopy.Copy<SinglePlayerChampionshipModel>(m_profile.CurrentChampionship);
        }

        public static void SetOnboardingComplete()
        {
            m_profile.HasCompletedOnboarding = true;
            m_profileIsDirty = true;
        }

        public static void ResetOnboarding()
        {
            m_profile.HasCompletedOnboarding = false;
            m_profileIsDirty = true;
        }

        #endregion Championship

        #region Achievements

        private static SuperstarSoccerProfile.AchievementData GetAchievementData(string p_id)
        {
            SuperstarSoccerProfile.AchievementData data = null;
            // The loop does not stop at the first match, so if the same ID appears twice, the
            // later entry is used.
            for (int i = 0; i < m_profile.Achievements.Count; ++i)
            {
                if (m_profile.Achievements[i].ID == p_id)
                {
                    data = m_profile.Achievements[i];
                }
            }

            // An unknown ID gets a new entry with progress 0, so any ID can be updated without
            // registering it first.
            if (data == null)
            {
                data = new SuperstarSoccerProfile.AchievementData();
                data.ID = p_id;
                data.Progress = 0;
                m_profile.Achievements.Add(data);
                m_profileIsDirty = true;
            }

            return data;
        }

        public static void UpdateAchievementProgress(string p_id, double p_progress)
        {
            SuperstarSoccerProfile.AchievementData data = GetAchievementData(p_id);
            // Dirty is set only when progress actually changes, so repeating the same value does
            // not force a save.
            if (data.Progress != p_progress)
            {
                data.Progress = p_progress;
                m_profileIsDirty = true;
            }
        }

        public static void UpdateAllAchivements()
        {
            // Gathers per-captain counts in one pass, then sets each achievement's progress as a
            // percentage; several values can exceed 100.
            int playerMaxLevel = ProgressionData.Instance.MaxPlayerLevel;
            int captainMaxLevel = ProgressionData.Instance.MaxCaptainLevel;
            int captainsCount = m_profile.Captains.Count;
            int captainsUnlocked = 0;
            int captainsLevelMax = 0;
            int captainsWithAllSlots = 0;
            for (int i = 0; i < captainsCount; ++i)
            {
                if (m_profile.Captains[i].IsUnlocked)
                {
                    captainsUnlocked++;
                }
                if (GetCaptainLevel(m_profile.Captains[i].Captain) >= captainMaxLevel)
                {
                    captainsLevelMax++;
                }
                // Three or more equipped items count as a fully customised captain.
                if (m_profile.Captains[i].EquippedAttachableItems.Count >= 3)
                {
                    captainsWithAllSlots++;
                }
            }

            // Needs more than 3 unlocked captains, so exactly 3 does not qualify.
            if (captainsUnlocked > 3)
            {
                UpdateAchievementProgress("ss_unlock_captain", 100d);
            }
            if (captainsUnlocked >= CharacterEnums.AllCaptains.Count)
            {
                UpdateAchievementProgress("ss_unlock_all_captains", 100d);
            }
            // For example, 7 goals give 70 toward the 10-goal achievement and 7 toward the
            // 100-goal one; 25 goals give 250 and 25.
            UpdateAchievementProgress("ss_score_10_goals", 100d * GetTotalNumberOfGoals() / 10d);
            UpdateAchievementProgress("ss_score_100_goals", 100d * GetTotalNumberOfGoals() / 100d);
            UpdateAchievementProgress("ss_player_level_10", 100d * GetPlayerLevel() / 10d);
            UpdateAchievementProgress("ss_player_level_30", 100d * GetPlayerLevel() / 30d);
            // Divides by the maximum level from ProgressionData; reaching that level gives exactly
            // 100.
            UpdateAchievementProgress("ss_player_level_max", 100d * GetPlayerLevel() / playerMaxLevel);
            if (captainsLevelMax > 0)
            {
                UpdateAchievementProgress("ss_captain_level_max", 100);
            }
            // Share of captain entries at max level. For example, 2 of 8 gives 25.
            UpdateAchievementProgress("ss_all_captains_level_max", 100d * captainsLevelMax / captainsCount);
            if (m_profile.AttachableItems.Count > 0)
            {
                UpdateAchievementProgress("ss_buy_item", 100);
            }
            if (GetTotalNumberOfVictories() > 0)
            {
                UpdateAchievementProgress("ss_win_match", 100);
            }
            if (captainsWithAllSlots > 0)
            {
                UpdateAchievementProgress("ss_customize_captain", 100);
            }
        }

        #endregion Achievements


	    public static void SetFirstStart(bool p_firstStart)
	    {
		    m_profile.LocalSettings.IsFirstStart = p_firstStart;
            m_profileIsDirty = true;
	    }
	    
        public static void SetAcceptedPolicies(bool p_hasAccepted)
	    {
		    m_profile.LocalSettings.HasAcceptedPolicies = p_hasAccepted;
            m_profileIsDirty = true;
	    }

        /// <summary>
        /// Sets the ping calculated for a specific Photon region
        /// </summary>
        public static void SetPingForMultiplayerRegion(string p_region, int p_ping)
        {
            // The region list may be absent in settings, so it is created on first use.
            if (m_profile.LocalSettings.Regions == null)
            {
                m_profile.LocalSettings.Regions = new List<SuperstarSoccerProfile.RegionData>();
            }

            bool found = false;
            // The loop does not stop at the first match, so every entry with this name gets the
            // new ping.
            for (int i = 0; i < m_profile.LocalSettings.Regions.Count; i++)
            {
                if (m_profile.LocalSettings.Regions[i].Name == p_region)
                {
                    found = true;
                    m_profile.LocalSettings.Regions[i].Ping = p_ping;
                }
            }

            // A region not yet present is added, so the list grows with each newly measured
            // region.
            if (found == false)
            {
                m_profile.LocalSettings.Regions.Add(new SuperstarSoccerProfile.RegionData(p_region, p_ping));
            }

            m_profileIsDirty = true;
        }

        /// <summary>
        /// Removes the ping data of a specific Photon region
        /// </summary>
        public static void RemovePingForMultiplayerRegion(string p_region)
        {
            if (m_profile.LocalSettings.Regions == null)
            {
                return;
            }

            // Only the first entry with this name is removed.
            for (int i = 0; i < m_profile.LocalSettings.Regions.Count; i++)
            {
                if (m_profile.LocalSettings.Regions[i].Name == p_region)
                {
                    m_profile.LocalSettings.Regions.RemoveAt(i);
                    break;
                }
            }
            // Marked dirty even when no matching region was found.
            m_profileIsDirty = true;
        }
    }
}
