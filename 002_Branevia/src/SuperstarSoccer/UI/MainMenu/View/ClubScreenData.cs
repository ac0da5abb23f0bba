/*
 * Values for the club screen: season, club id, victory counts, reward settings, whether a club
 * switch is available, time left in the season, and season points with their total.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View {
    public struct ClubScreenData {
        public int  Season;
        public int  PlayerClubId;
        public int  PlayerSeasonMatchVictories;
        public int  PlayerTotalMatchVictories;
        public int  PlayerWeeklyMatchVictories;
        public int  GamesPerReward;
        public int  MaxRewards;
        public int  CoinsPerReward;
        public bool IsClubSwitchAvailable;
        public TimeSpan SeasonRemainingDuration;

        /// <summary>
        /// List is a reference type, so SeasonPoints is null in a default instance, and copies of
        /// this struct share the same list.
        /// </summary>
        public List<int>    SeasonPoints;
        public int          TotalPoints;
    }
}
