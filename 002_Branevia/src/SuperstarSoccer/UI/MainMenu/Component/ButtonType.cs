/*
 * Button kinds numbered implicitly from None at 0 to Info at 26, so any value stored as an integer
 * depends on declaration order and inserting a member shifts every later one.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum ButtonType {
        None = 0,
        Options,
        Random,
        Confirm,
        Next,
        Back,
        Home,
        Customize,
        Buy,
        Rematch,
        NextMatch,
        EditTeam,
        GiveUp,
        Resume,
        Controls,
        Remap,
        ResetData,
        Play,
        Pause,
        Quit,
        Trophies,
        NewChampionship,
        MoreCN,
        Collection,
        Clubs,
        ChangeClub,
        Info,
    }
}
