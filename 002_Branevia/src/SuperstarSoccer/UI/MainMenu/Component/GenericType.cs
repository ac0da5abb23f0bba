/*
 * Generic menu items spaced by ten from Help at 10 to PrivacyPolicy at 80, with debug items at
 * 10000 to 10005 that share names and values with ECustomAction's debug members.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum GenericType {
        None = 0,

        Help = 10,
        Settings = 20,
        MoreCN = 30,
        RateThisGame = 40,
        Achievements = 50,
        Credits = 60,
        TermsOfUse = 70,
        PrivacyPolicy = 80,

        // Debug
        DebugLotsOfMoney = 10000,
        DebugAllCaptains = 10001,
        DebugAllStadiums = 10002,
        DebugAllItems = 10003,
        DebugResetTutorial = 10004,
        DebugSkipTutorial = 10005,
    }
}
