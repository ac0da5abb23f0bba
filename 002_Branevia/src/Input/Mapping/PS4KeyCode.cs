using UnityEngine;

namespace Branevia.Input.Mapping
{
    /// <summary>
    /// Gracefully handles PS4 Input keycodes.
    /// PS4 Controller inputs are based on their ASCII value, but Unity treats 
    /// every input other than Cross, Circle, Square, Triangle, and the Left-Right stick
    /// different (despite them having ASCII values)
    /// 
    /// In addition, Unity treats a knob press of either arrow-pair as a key, but
    /// ignores the L3/R3 inputs.
    /// 
    /// This class gracefully handles Unity inputs to enable reliable cross-platform inputs.
    /// </summary>
    public static class PS4KeyCode
    {
        // buttons
        public static KeyCode Cross = KeyCode.JoystickButton0;
        /// <summary>
        /// These values are the generic any-joystick codes; GetKeyCodeForJoystick turns them into
        /// codes for a single joystick.
        /// </summary>
        public static KeyCode Circle = KeyCode.JoystickButton1;
        public static KeyCode Square = KeyCode.JoystickButton2;
        public static KeyCode Triangle = KeyCode.JoystickButton3;

        // L1/R1
        public static KeyCode L1 = KeyCode.JoystickButton4;
        public static KeyCode R1 = KeyCode.JoystickButton5;

        //Touchpad?
        public static KeyCode TouchpadButton = KeyCode.JoystickButton6;

        //L2/R2 appear to given off what the device _wants_ to be

        //Select/Start
        public static KeyCode Options = KeyCode.JoystickButton7;

        // stick knobs
        public static KeyCode L3 = KeyCode.JoystickButton8;
        public static KeyCode R3 = KeyCode.JoystickButton9;

        // dpad
        public static KeyCode DPadUp = KeyCode.JoystickButton10;
        public static KeyCode DPadRight = KeyCode.JoystickButton11;
        public static KeyCode DPadDown = KeyCode.JoystickButton12;
        public static KeyCode DPadLeft = KeyCode.JoystickButton13;

        /// <summary>
        /// Returns the corresponding KeyCode for a given base KeyCode for a given joystick (1-8)
        /// Returns 0 if p_joystick is not a valid joystick.
        /// </summary>
        private static KeyCode GetKeyCodeForJoystick(int p_joystick, KeyCode p_baseCode)
        {
            KeyCode startKeyCode;
            switch (p_joystick)
            {
                case 1:
                    startKeyCode = KeyCode.Joystick1Button0; break;
                case 2:
                    startKeyCode = KeyCode.Joystick2Button0; break;
                case 3:
                    startKeyCode = KeyCode.Joystick3Button0; break;
                case 4:
                    startKeyCode = KeyCode.Joystick4Button0; break;
                case 5:
                    startKeyCode = KeyCode.Joystick5Button0; break;
                case 6:
                    startKeyCode = KeyCode.Joystick6Button0; break;
                case 7:
                    startKeyCode = KeyCode.Joystick7Button0; break;
                case 8:
                    startKeyCode = KeyCode.Joystick8Button0; break;
                default:
                    // Joystick numbers outside 1 to 8 give KeyCode.None.
                    return KeyCode.None;
            }

            // Adds the base code's offset from JoystickButton0 to that joystick's Button0. For
            // example, Circle (offset 1) on joystick 2 gives Joystick2Button1. This assumes each
            // joystick's button codes are contiguous in the same order.
            return startKeyCode + ((int)p_baseCode - (int)KeyCode.JoystickButton0);
        }
    }
}//End Namespace
