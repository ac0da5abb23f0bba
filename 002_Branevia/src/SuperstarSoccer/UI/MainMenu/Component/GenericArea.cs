/*
 * Screen areas forming a three-by-three grid numbered 0 to 8 row by row, with configuration areas
 * from 200.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum GenericArea {
        TopLeft = 0,
        TopCenter,
        TopRight,

        Left,
        Center,
        Right,

        BottomLeft,
        BottomCenter,
        BottomRight,

        ConfigurationsLeft = 200,
        ConfigurationsRight,
        ConfigurationsBottomRight,
    }
}
