/*
 * Button placement areas; 0 to 8 are contiguous, and BottomLeftUpperLayer follows implicitly as 9.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component {
    public enum ButtonArea {
        TopLeft = 0,
        TopRight,
        BottomLeft,
        BottomRight,
        BottomCenterLeft,

        BottomCenter = 5,
        Random = 6,
        CustomizeCaptain = 7,
        InfoTeam = 8,
        BottomLeftUpperLayer,
    }
}
