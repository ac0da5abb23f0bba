/*
 * Captain cell states: Empty is 0, then Victory, Defeat and Highlighted.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Championship {
    public enum ECaptainCellState {
        Empty,
        Victory,
        Defeat,
        Highlighted
    }
}
