/*
 * Arrow placement: Left is 0, Center is 1, Right is 2.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum ArrowArea {
        Left = 0,
        Center,
        Right,
    }
}
