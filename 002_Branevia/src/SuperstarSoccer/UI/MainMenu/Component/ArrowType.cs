/*
 * Arrow directions; None is 0, then Left, Right, Up and Down.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum ArrowType {
        None = 0,
        Left,
        Right,
        Up,
        Down,
    }
}
