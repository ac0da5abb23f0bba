/*
 * Identifies each UI screen with explicit codes grouped by area. Core screens are below 10, play
 * screens are in the 100s and 200s, championship in the 300s, club in the 400s, settings in the
 * 500s, collection in the 600s and debug at 900. In-game screens start at 10000.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI {
    public enum EScreenType {
        None = 0,
        Intro = 1,
        Title = 2,
        MainMenu = 3,
        CustomizeCaptain = 4,
        Collection = 5,

        // Play Screens
        ChooseGameMode = 100,
        ChooseMultiplayerMode = 101,
        ChooseOnlineMode = 102,
        ChooseSinglePlayerMode = 103,
        /// <summary>
        /// Selection screens start their own 200 block inside the play group, with the waiting
        /// screens at 250 and 251.
        /// </summary>
        SelectCaptain = 200,
        SelectTeam = 201,
        SelectStadium = 202,
        WaitingForOpponent = 250,
        ChooseAFriendToPlay = 251,

        // Championship Screens
        ChampionshipBrackets = 300,
        ChampionshipSelectTeam = 301,
        ChampionshipVictory = 302,
        ChampionshipDefeat = 303,
        ChampionshipStandings = 304,
        ChampionshipTrophy = 305,
        ChampionshipRewards = 306,

        // Club Screens
        Club = 400,
        ClubWinner = 401,
        ClubChoose = 402,

        /// <summary>
        /// PickAName, Credits, PlayerStats and Learning use spaced single values between the club
        /// block and the settings block.
        /// </summary>
        PickAName = 450,
        Credits = 460,
        PlayerStats = 475,

        Learning = 485,

        // Settings Screens
        DEPRECATED_Configurations = 500,
        Controls = 501,
        Settings = 502,
        Language = 503,
        CNMenu = 504,
        PolicyViewer = 505,

        // Collection Screens
        CaptainCollection = 600,
        TrophyCollection = 601,
        StadiumCollection = 602,

        // Debug Screens
        DebugMenu = 900,

        /// <summary>
        /// In-game screens sit far above every menu code, at 10000 to 10002.
        /// </summary>
        Gameplay = 10000,
        Pause = 10001,
        Options = 10002,
    }
}
