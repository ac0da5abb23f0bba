/*
 * Game flow kinds numbered 1 to 8 explicitly, with QuickMatch and CustomMatch at 100 and 101.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen {
    public enum EFlowType {
        None = 0,
        DEPRECATED_Exhibition = 1,
        Championship = 2,
        OnlineCasual = 3,
        OnlineRanked = 4,
        LocalMultiplayer = 5,
        LocalWifi = 6,
        PlayWithFriendOnline = 7,
        Training = 8,

        QuickMatch = 100,
        CustomMatch = 101,
    }
}
