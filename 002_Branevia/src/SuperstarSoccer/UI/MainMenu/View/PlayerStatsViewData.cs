/*
 * Player statistics for the stats view: name, level and XP progress, club, victory and goal
 * totals, the favorite captain and stadium with their counts, item totals, star ball and special
 * move tallies, and lifetime gold.
 */
using Branevia.SuperstarSoccer.Balance.Character;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View {
    public struct PlayerStatsViewData {
        public string           PlayerName;
        public int              PlayerLevel;
        public int              CurrentXP;
        public int              NextLevelXP;
        public EPlayerClub      PlayerClub;
        public int              TotalVictories;
        public int              GoldTrophies;
        public int              NumberOfCaptains;
        public int              TotalGoals;
        /// <summary>
        /// A default instance holds OffensiveKid (0) here, not None (-1), so a missing favorite
        /// must be set explicitly.
        /// </summary>
        public CharacterModel   FavoriteCaptain;
        public int              FavoriteCaptainVictories;
        public int              FavoriteCaptainGoals;
        public Match.StadiumModel   FavoriteStadium;
        public int              FavoriteStadiumGames;
        public int              OvertimeGoals;
        public int              StarBallGoals;
        public int              ItemsObtained;
        public int              TotalItems;
        public int              StarBallActivations;
        public int              LifetimeGold;
        public int              SpecialMoveActivations;
        public int              ShotsOnGoal;
    }
}
