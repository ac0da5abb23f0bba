using UnityEngine;

namespace Branevia.SuperstarSoccer.Input.Module
{
    /// <summary>
    /// Reports no movement and fires no signals. CleanUp still releases whatever device it was
    /// given.
    /// </summary>
    public class EmptyInputModule : InputModule
    {
        // Create default empty module, only purpose is instantiating valid input modules for an invalid device, should not be used to manage gameplay
        public EmptyInputModule(int p_playerID, InControl.InputDevice p_device) : base(p_playerID, p_device) {}

        public override Vector2 GetDirection()
        {
            return Vector2.zero;
        }

        public override void ManageInput()
        {
        }
    }
}
