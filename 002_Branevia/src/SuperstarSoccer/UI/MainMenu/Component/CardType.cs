/*
 * Menu card kinds grouped by hundreds: game modes 100s, connection types 200s, online modes 300s,
 * collection cards 400s; None is 0.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum CardType {
        None = 0,

        SinglePlayer = 100,
        Championship = 101,
        Multiplayer = 102,
        QuickMatch = 103,
        CustomMatch = 104,

        Online = 200,
        LocalWifi = 201,
        SameDevice = 202,

        OnlineCasual = 300,
        OnlineRanked = 301,
        OnlineFriend = 302,
        
        Captains = 400,
        Trophies = 401,
        Stadiums = 402,
        PlayerStats = 403,
    }
}
