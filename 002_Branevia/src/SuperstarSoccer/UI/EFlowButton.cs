/*
 * Flow button codes in explicit groups: navigation 1 to 4, team and trophies 10 and 11, Home 20,
 * pause options from 100.
 */
namespace Branevia.SuperstarSoccer.UI {
    public enum EFlowButton {
        None = 0,
        Back = 1,
        Next = 2,
        Play = 3,
        Confirm = 4,

        EditTeam = 10,
        Trophies = 11,

        Home = 20,

        // Pause Options
        Rematch = 100,
        Menu = 101,
    }
}
