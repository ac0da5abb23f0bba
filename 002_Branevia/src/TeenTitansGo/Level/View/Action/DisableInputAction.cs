/*
 * Turns input off by setting InputManager's static InputEnabled flag to false.
 */
using Branevia.SuperstarSoccer.Input;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class DisableInputAction : TriggerAction
    {
        public override void Action()
        {
            InputManager.InputEnabled = false;
        }
    }
}
