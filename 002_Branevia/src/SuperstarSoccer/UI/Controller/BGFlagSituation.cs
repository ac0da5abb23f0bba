/*
 * Background choices for UI: None is 0, then stadium floor, stadium sky, blue flag and gray
 * background.
 */
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.UI.Controller {
    public enum BGFlagSituation {
        None = 0,
        StadiumFloor,
        StadiumSky,
        BlueFlag,
        GrayBackground
    }
}
