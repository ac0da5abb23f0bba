namespace Branevia.SuperstarSoccer.Input {
    /// <summary>
    /// The different input options that we support modelling input.
    /// </summary>
    public enum EInputScheme {
        /// <summary>
        /// None is 0, the value of an unset scheme. The other schemes carry explicit values, so
        /// reordering the members keeps their numbers.
        /// </summary>
        None = 0,

        /// <summary>
        /// A physical game controller, that serves as input.
        /// </summary>
        PhysicalJoystick = 1,

        /// <summary>
        /// A virtual joystick on the screen,that serves as input.
        /// </summary>
        VirtualJoystick = 2,

        /// <summary>
        /// Two virtual joysticks on the screen, one for movement and the other for actions.
        /// </summary>
        VirtualDualStick = 3,

        /// <summary>
        /// A virtual joystick for movement, and virtual buttons for actions.
        /// </summary>
        VirtualMixed = 4,
    }
}
