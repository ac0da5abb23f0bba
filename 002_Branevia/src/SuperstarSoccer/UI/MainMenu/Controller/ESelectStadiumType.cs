/*
 * How a stadium is chosen: arrow, button or swipe; None is 0.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller {
    public enum ESelectStadiumType {
        None = 0,
        Arrow,
        Button,
        Swipe,
    }
}
