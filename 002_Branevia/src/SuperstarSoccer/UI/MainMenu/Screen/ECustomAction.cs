/*
 * Custom screen actions in explicit ranges: navigation overrides 1 to 3, in-game actions 10 to 15,
 * championship in the 20s, naming at 30, menu in the 50s, external pages in the 100s, then single
 * values from 150 to 601. Debug actions start at 10000.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen {
    public enum ECustomAction {
        None = 0,

        CustomBack = 1,
        CustomNext = 2,
        CustomConfirm = 3,

        PauseGame = 10,
        UnpauseGame = 11,
        RestartGame = 12,
        ToggleTrainingAssist = 13,
        ShowOptionsMenu = 14,
        CloseOptionsMenu = 15,

        NewChampionship = 20,
        GiveUpChampionship = 21,

        ConfirmName = 30,

        BackToMenu = 50,
        SkipTitleScreen = 51,

        ShowMoreCN = 100,
        ShowPrivacyPolicy = 101,
        ShowTermsOfUse = 102,
        ShowAchievements = 103,
        ShowLeaderboards = 104,
        ShowRateThisGame = 105,

        Randomize = 150,

        GoToTrophies = 170,
        ShowCustomization = 200,

        SwapInformation = 500,

        SelectMultiplayerGame = 600,
        CreateMultiplayerGame = 601,

        // Debug
        DebugLotsOfMoney = 10000,
        /// <summary>
        /// The debug values match GenericType's debug members one for one, so a numeric cast
        /// between the two enums keeps the same name.
        /// </summary>
        DebugAllCaptains = 10001,
        DebugAllStadiums = 10002,
        DebugAllItems = 10003,
        DebugResetTutorial = 10004,
        DebugSkipTutorial = 10005,
    }
}
