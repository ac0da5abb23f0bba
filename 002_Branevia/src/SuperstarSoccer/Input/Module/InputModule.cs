using Branevia.SuperstarSoccer.Signals;
using InControl;
using System;
using UnityEngine;


namespace Branevia.SuperstarSoccer.Input.Module
{
    /// <summary>
    /// Each module holds its device until CleanUp hands it back to InputManager.
    /// </summary>
    public abstract class InputModule
    {
        protected enum EActionState
        {
            None,
            OnPress,
            OnRelease,
            OnHold
        }

        // ~~ Interface methods ~~ 
        public abstract Vector2 GetDirection();
		// Manage input and fire any related message signals
        public abstract void ManageInput();
        // Method used to clean up before discarding the script
        public virtual void CleanUp()
        {
            // Overrides must call this so the device can be claimed again.
            InputManager.RecycleInputDevice(Device);
        }

        // Returns true if input needs filtering [i.e. touch / mobile joysticks]
        public virtual bool RequireFiltering { get { return true; } }

        protected InputModule(int p_playerID, InControl.InputDevice p_device)
        {
            PlayerID = p_playerID;
            Device = p_device;
        }

        // ~~ Stored variables needed for activity ~~
        public int PlayerID { get; protected set; }

        // Input Control device (Keyboard, XBox360 controller or TouchDevice)
        public InputDevice Device { get; protected set; }

        // Check Action or specific state of an action [current state, [optional] specific state],
        protected static bool IsActionActive(IInputControl p_action, EActionState p_state = EActionState.OnPress)
        {
            // Defaults to OnPress, and None never matches. WasPressed and WasReleased hold only on
            // the frame of change, while IsPressed holds every frame the control is down.
            return ((p_state == EActionState.OnPress && p_action.WasPressed) || (p_state == EActionState.OnRelease && p_action.WasReleased) || (p_state == EActionState.OnHold && p_action.IsPressed));
        }
        // Return direction mapped onto the world XZ plane, [input value]
        protected Vector3 GetDirectionInWorldSpace(Vector2 pDirection)
        {
            // Stick y becomes world z, and world y is always 0. Example: (1, 0.5) becomes (1, 0,
            // 0.5).
            return new Vector3(pDirection.x, 0, pDirection.y);
        }  
    }

}
