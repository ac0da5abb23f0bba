/*
 * Declares an in-game menu screen that adds nothing to OldBaseScreen.
 */
using Branevia.SuperstarSoccer.UI.Controller;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class IngameMenuScreen : OldBaseScreen
    {
    }
}
