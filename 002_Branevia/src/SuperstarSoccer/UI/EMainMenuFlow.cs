/*
 * Main menu destinations numbered implicitly from None at 0 to Settings at 14, so reordering the
 * members changes every later value.
 */
namespace Branevia.SuperstarSoccer.UI {
    public enum EMainMenuFlow {
        None = 0,
        FriendlyMatch,
        Championship,
        Multiplayer,
        OnlineCasual,
        OnlineRanked,
        PlayWithFriend,
        FriendLocalWifi,
        FriendOnline,
        PlayMenu,
        FriendLocalOffline,
        LockerRoom,
        Profile,
        Shop,
        Settings,
    }
}
