/*
 * Turns input back on by setting InputManager's static InputEnabled flag to true.
 */
using Branevia.SuperstarSoccer.Input;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    public class EnableInputAction : TriggerAction
    {
        public override void Action()
        {
            InputManager.InputEnabled = true;
        }
    }
}
