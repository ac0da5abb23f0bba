/*
 * Navigation steps numbered implicitly from None at 0 to CloseScreen at 9; CustomAction sits apart
 * at 999.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Screen {
    public enum ENavigationAction {
        None = 0,
        Back,
        Next,
        GoToScreen,

        CycleLeft,
        CycleRight,
        CycleUp,
        CycleDown,

        StartGameFlow,
        CloseScreen,

        CustomAction = 999,
    }
}
