/*
 * Combines two saved copies of a soccer profile into one. The two-argument Merge returns a whole
 * input when the other is null or when ProfileVersion differs. Only for equal versions does it
 * build a fresh profile through the three-argument Merge. That method settles each field by its
 * own rule: the higher value for counters and XP, logical OR for flags, the more recently saved
 * profile for coins, championship and default teams, and a key-matched union for lists. Every list
 * merge ends in the last MergeLists overload; the other overloads only supply a key finder or an
 * item constructor.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile.Model;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Profile.Merging
{
    public class SuperstarSoccerMergeStrategy :
        IMergeStrategy<SuperstarSoccerProfile>
    {
        /// <summary>
        /// Reports false: the three-argument Merge clears and rebuilds p_merged's lists, so
        /// p_merged must be a different object from p_lhs and p_rhs.
        /// </summary>
        public bool SupportsInPlaceMerging
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Returns one input unchanged when the other is null (null if both are), or the input with
        /// the higher ProfileVersion. For example, versions 3 and 2 return the version-3 profile
        /// untouched, and nothing from the other survives.
        /// </summary>
        public SuperstarSoccerProfile Merge(SuperstarSoccerProfile p_lhs, SuperstarSoccerProfile p_rhs)
        {
            if (p_lhs == null)
            {
                return p_rhs;
            }

            if (p_rhs == null)
            {
                return p_lhs;
            }

            if (p_lhs.ProfileVersion > p_rhs.ProfileVersion)
            {
                return p_lhs;
            }

            if (p_lhs.ProfileVersion < p_rhs.ProfileVersion)
            {
                return p_rhs;
            }

            SuperstarSoccerProfile result = new SuperstarSoccerProfile();

            Merge(p_lhs, p_rhs, result);

            return result;
        }

        public void Merge(SuperstarSoccerProfile p_lhs, SuperstarSoccerProfile p_rhs, SuperstarSoccerProfile p_merged)
        {
            // Ties on SavedTimestamp go to p_rhs because the comparison is strict. Both inputs
            // must be non-null: unlike the two-argument Merge, this overload makes no null checks.
            SuperstarSoccerProfile mostRecentProfile = (p_lhs.SavedTimestamp > p_rhs.SavedTimestamp ? p_lhs : p_rhs);

            // Profile version
            p_merged.ProfileVersion = mostRecentProfile.ProfileVersion;
            p_merged.UpdateTimestamp();

            // Coins
            p_merged.Coins = mostRecentProfile.Coins;

            // PlayerXP
            p_merged.PlayerXP =  Mathf.Max(p_lhs.PlayerXP, p_rhs.PlayerXP);

            // Captains pair up by their Captain value. This call passes a key finder and a merge
            // action, so it resolves to the overload whose constructor yields new T() for
            // reference types. Each matched pair is therefore written into a fresh CaptainData
            // rather than into either input.
            MergeLists(
                p_lhs.Captains, 
                p_rhs.Captains, 
                ref p_merged.Captains, 
                (List<SuperstarSoccerProfile.CaptainData> list, SuperstarSoccerProfile.CaptainData item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Captain == item.Captain)
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                (SuperstarSoccerProfile.CaptainData left, SuperstarSoccerProfile.CaptainData right, SuperstarSoccerProfile.CaptainData result) =>
                {
                    result.Captain = left.Captain;
                    result.IsUnlocked = (left.IsUnlocked || right.IsUnlocked);
                    result.CaptainXP = Mathf.Max(left.CaptainXP, right.CaptainXP);
                    // Keeps whichever enum member has the larger underlying int.
                    result.PortraitOutline = (SuperstarSoccerProfile.CaptainPortraitOutline)Mathf.Max((int)left.PortraitOutline, (int)right.PortraitOutline);
                    // The equipped list comes whole from the side with more entries, with ties
                    // going to right; the two lists are not combined.
                    result.EquippedAttachableItems = (left.EquippedAttachableItems.Count > right.EquippedAttachableItems.Count ? left.EquippedAttachableItems : right.EquippedAttachableItems);
                    result.BronzeChampionshipVictories = Mathf.Max(left.BronzeChampionshipVictories, right.BronzeChampionshipVictories);
                    result.SilverChampionshipVictories = Mathf.Max(left.SilverChampionshipVictories, right.SilverChampionshipVictories);
                    result.GoldChampionshipVictories = Mathf.Max(left.GoldChampionshipVictories, right.GoldChampionshipVictories);
                }
            );

            // Stadiums get no merge action, so this is a plain union by Equals. Left [A, B] and
            // right [B, C] give [A, B, C], with B taken from the left list.
            MergeStructLists(p_lhs.Stadiums, p_rhs.Stadiums, ref p_merged.Stadiums);

            // Item names are unioned the same way, using string Equals, so names differing only in
            // case are kept as separate entries.
            MergeStringLists(p_lhs.AttachableItems, p_rhs.AttachableItems, ref p_merged.AttachableItems);

            // Per-captain stats pair up by Captain, as Captains do above. Each counter keeps the
            // larger value, so it never drops below what either profile recorded.
            MergeLists(
                p_lhs.PerCaptainStats, 
                p_rhs.PerCaptainStats, 
                ref p_merged.PerCaptainStats, 
                (List<SuperstarSoccerProfile.CaptainStats> list, SuperstarSoccerProfile.CaptainStats item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Captain == item.Captain)
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                (SuperstarSoccerProfile.CaptainStats left, SuperstarSoccerProfile.CaptainStats right, SuperstarSoccerProfile.CaptainStats result) =>
                {
                    result.Captain = left.Captain;
                    result.GamesPlayed = Mathf.Max(left.GamesPlayed, right.GamesPlayed);
                    result.Victories = Mathf.Max(left.Victories, right.Victories);
                    result.Goals = Mathf.Max(left.Goals, right.Goals);
                    result.LastTimePlayed = Mathf.Max(left.LastTimePlayed, right.LastTimePlayed);
                }
            );

            // Per-stadium stats pair up by Stadium and keep the larger value of each counter and
            // of LastTimePlayed.
            MergeLists(
                p_lhs.PerStadiumStats, 
                p_rhs.PerStadiumStats, 
                ref p_merged.PerStadiumStats, 
                (List<SuperstarSoccerProfile.StadiumStats> list, SuperstarSoccerProfile.StadiumStats item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Stadium == item.Stadium)
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                (SuperstarSoccerProfile.StadiumStats left, SuperstarSoccerProfile.StadiumStats right, SuperstarSoccerProfile.StadiumStats result) =>
                {
                    result.Stadium = left.Stadium;
                    result.GamesPlayed = Mathf.Max(left.GamesPlayed, right.GamesPlayed);
                    result.Victories = Mathf.Max(left.Victories, right.Victories);
                    result.LastTimePlayed = Mathf.Max(left.LastTimePlayed, right.LastTimePlayed);
                }
            );

            // Taking the maximum rather than the sum means play recorded separately on both copies
            // is not added together: 10 and 7 overtime goals give 10.
            p_merged.MiscStats = new SuperstarSoccerProfile.MiscelaneousStats()
            {
                OvertimeGoals = Mathf.Max(p_lhs.MiscStats.OvertimeGoals, p_rhs.MiscStats.OvertimeGoals),
                StarBallGoals = Mathf.Max(p_lhs.MiscStats.StarBallGoals, p_rhs.MiscStats.StarBallGoals),
                StarBallActivations = Mathf.Max(p_lhs.MiscStats.StarBallActivations, p_rhs.MiscStats.StarBallActivations),
                LifetimeGold = Mathf.Max(p_lhs.MiscStats.LifetimeGold, p_rhs.MiscStats.LifetimeGold),
                SpecialMoveActivations = Mathf.Max(p_lhs.MiscStats.SpecialMoveActivations, p_rhs.MiscStats.SpecialMoveActivations),
                ShotsOnGoal = Mathf.Max(p_lhs.MiscStats.ShotsOnGoal, p_rhs.MiscStats.ShotsOnGoal)
            };

            // CurrentChampionship
            if (p_lhs.CurrentChampionship.CurrentStage != -1 && p_rhs.CurrentChampionship.CurrentStage == -1)
            {
                // Only the left side has a CurrentStage other than -1, so its championship is
                // kept.
                p_merged.CurrentChampionship = p_lhs.CurrentChampionship;
            }
            else if (p_lhs.CurrentChampionship.CurrentStage == -1 && p_rhs.CurrentChampionship.CurrentStage != -1)
            {
                p_merged.CurrentChampionship = p_rhs.CurrentChampionship;
            }
            else
            {
                // Basically, at this point we can't tell which one is the most updated one. We're just assuming that the most recent profile has the latest saved value.
                p_merged.CurrentChampionship = mostRecentProfile.CurrentChampionship;
            }

            // The default team choices follow the most recently saved profile together, so the
            // left, right and AI selections all come from the same save.
            p_merged.DefaultLeftTeam = mostRecentProfile.DefaultLeftTeam;
            p_merged.DefaultRightTeam = mostRecentProfile.DefaultRightTeam;
            p_merged.DefaultAITeam = mostRecentProfile.DefaultAITeam;

            // Online info

            SuperstarSoccerProfile profileWithAccount = (p_lhs.HasOnlineAccount && p_rhs.HasOnlineAccount ? mostRecentProfile : (p_lhs.HasOnlineAccount ? p_lhs : p_rhs));

            // profileWithAccount is the more recent profile when both have accounts, p_lhs when
            // only it has one, and p_rhs otherwise, including when neither has an account.
            // Identity, ratings, ranking, club and pending-send fields are all copied from that
            // single profile.
            p_merged.HasOnlineAccount = profileWithAccount.HasOnlineAccount;
            p_merged.PlayerAccountID = profileWithAccount.PlayerAccountID;
            p_merged.PlayerName = profileWithAccount.PlayerName;
            p_merged.PlayerRating = profileWithAccount.PlayerRating;
            p_merged.PlayerCasualRating = profileWithAccount.PlayerCasualRating;
            p_merged.PlayerRanking = profileWithAccount.PlayerRanking;
            p_merged.PlayerClubID = profileWithAccount.PlayerClubID;
            p_merged.PendingRatingToSend = profileWithAccount.PendingRatingToSend;
            p_merged.PendingClubToSend = profileWithAccount.PendingClubToSend;

            // Game counts are the exception: they take the maximum of both sides, whichever
            // profile supplied the account.
            p_merged.OnlineCasualGamesPlayed = Mathf.Max(p_lhs.OnlineCasualGamesPlayed, p_rhs.OnlineCasualGamesPlayed);
            p_merged.OnlineRankedGamesPlayed = Mathf.Max(p_lhs.OnlineRankedGamesPlayed, p_rhs.OnlineRankedGamesPlayed);

            // Club victory counts and season markers come from the account profile rather than
            // being maximised, so they match the PlayerClubID copied above.
            p_merged.TotalClubVictories = profileWithAccount.TotalClubVictories;
            p_merged.SeasonClubVictories = profileWithAccount.SeasonClubVictories;
            p_merged.LastSeasonClubChanged = profileWithAccount.LastSeasonClubChanged;
            p_merged.LastSeasonFinishChecked = profileWithAccount.LastSeasonFinishChecked;

            // A mismatch in account IDs is only logged; the merge still uses the account chosen
            // above.
            if (p_lhs.HasOnlineAccount && p_rhs.HasOnlineAccount && p_lhs.PlayerAccountID != p_rhs.PlayerAccountID)
            {
                Debug.LogWarning("[MergeStrategy] Profiles have different online account IDs. Using latest one.");
            }

            // Onboarding
            p_merged.HasCompletedOnboarding = (p_lhs.HasCompletedOnboarding || p_rhs.HasCompletedOnboarding);
        }

        /// <summary>
        /// Searches a profile's Captains linearly by Captain and returns the first match, or null
        /// when there is none.
        /// </summary>
        private SuperstarSoccerProfile.CaptainData GetCaptainData(SuperstarSoccerProfile p_profile, Balance.Character.CharacterModel p_captain)
        {
            for (int i = 0; i < p_profile.Captains.Count; ++i)
            {
                if (p_profile.Captains[i].Captain == p_captain)
                {
                    return p_profile.Captains[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Unions two lists of value types compared by Equals. With no merge action, a matched pair
        /// contributes its left item; the constructor given here yields default(T) as the starting
        /// value for a merged item.
        /// </summary>
        private void MergeStructLists<T>(List<T> p_left, List<T> p_right, ref List<T> p_result, System.Action<T, T, T> p_mergeStrategy = null) where T: struct
        {
            MergeLists(
                p_left, 
                p_right, 
                ref p_result, 
                (List<T> list, T item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Equals(item))
                        {
                            return i;
                        }
                    }

                    return -1;
                }, 
                () => default(T),
                p_mergeStrategy
            );
        }
    
        /// <summary>
        /// Unions two string lists by Equals. Because no merge action is given, a name present in
        /// both lists appears once, taken from the left list.
        /// </summary>
        private void MergeStringLists(List<string> p_left, List<string> p_right, ref List<string> p_result)
        {
            MergeLists(
                p_left, 
                p_right, 
                ref p_result, 
                (List<string> list, string item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Equals(item))
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                null,
                null
            );
        }

        /// <summary>
        /// Builds the constructor as default(T) for value types and as new T() for reference types,
        /// since default(T) is null only for the latter. Items are then matched by Equals.
        /// </summary>
        private void MergeLists<T>(List<T> p_left, List<T> p_right, ref List<T> p_result, System.Action<T, T, T> p_mergeStrategy = null) where T: System.IEquatable<T>, new()
        {
            MergeLists(
                p_left, 
                p_right, 
                ref p_result, 
                () => (default(T) != null ? default(T) : new T()), 
                p_mergeStrategy
            );
        }

        /// <summary>
        /// Supplies an Equals-based key finder, so items match only when they are equal as whole
        /// values. The caller's constructor is passed on unchanged.
        /// </summary>
        private void MergeLists<T>(List<T> p_left, List<T> p_right, ref List<T> p_result, System.Func<T> p_constructor, System.Action<T, T, T> p_mergeStrategy = null) where T: System.IEquatable<T>
        {
            MergeLists(
                p_left, 
                p_right, 
                ref p_result, 
                (List<T> list, T item) =>
                {
                    for(int i = 0; i < list.Count; ++i)
                    {
                        if (list[i].Equals(item))
                        {
                            return i;
                        }
                    }

                    return -1;
                },
                p_constructor,
                p_mergeStrategy
            );
        }

        /// <summary>
        /// Pairs a custom key finder with a constructor derived the same way as in the IEquatable
        /// overload.
        /// </summary>
        private void MergeLists<T>(List<T> p_left, List<T> p_right, ref List<T> p_result, System.Func<List<T>, T, int> p_findWithSameKey, System.Action<T, T, T> p_mergeStrategy = null) where T: new()
        {
            MergeLists(
                p_left,
                p_right,
                ref p_result,
                p_findWithSameKey,
                () => (default(T) != null ? default(T) : new T()),
                p_mergeStrategy
            );
        }

        /// <summary>
        /// The result holds every p_left item in order, with a matched item replaced by a merged
        /// one when p_mergeStrategy is given, followed by the p_right items whose key is absent
        /// from p_left. For example, left [A, B] and right [B, C] give [A, B', C], where B' is
        /// built from both Bs. Both source lists must be non-null.
        /// </summary>
        private void MergeLists<T>(List<T> p_left, List<T> p_right, ref List<T> p_result, System.Func<List<T>, T, int> p_findWithSameKey, System.Func<T> p_constructor, System.Action<T, T, T> p_mergeStrategy = null)
        {
            // p_result is passed by ref so that a null list can be replaced; an existing list is
            // emptied and reused.
            if (p_result == null)
            {
                p_result = new List<T>();
            }
            else
            {
                p_result.Clear();
            }

            for (int i = 0; i < p_left.Count; ++i)
            {
                T item = p_left[i];
                int rightIndex = p_findWithSameKey(p_right, item);

                if (rightIndex == -1)
                {
                    p_result.Add(item);
                }
                else
                {
                    // Without a merge action, the left item stands for the pair. With one,
                    // p_constructor supplies a new item that the action fills in place, so the
                    // action must write into the object it receives.
                    T mergedItem = (p_mergeStrategy == null ? item : p_constructor());

                    if (p_mergeStrategy != null)
                    {
                        T rightItem = p_right[rightIndex];

                        p_mergeStrategy(item, rightItem, mergedItem);
                    }

                    p_result.Add(mergedItem);
                }
            }

            // Right items that matched a left item were already handled in the first loop, so only
            // keys unknown to p_left are appended here. Duplicate keys within one list are not
            // collapsed: each left duplicate is added and pairs with the first matching right
            // item.
            for (int i = 0; i < p_right.Count; ++i)
            {
                T item = p_right[i];
                int leftIndex = p_findWithSameKey(p_left, item);

                if (leftIndex == -1)
                {
                    p_result.Add(item);
                }
            }
        }
    }
}
