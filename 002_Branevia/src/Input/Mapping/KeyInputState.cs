namespace Branevia.Input.Mapping
{
    /// <summary>
    /// The key input state.
    /// </summary>
    public enum KeyInputState
    {
	/// <summary>
	/// When the key is pressed or released.
	/// </summary>
	Both = 0,

        /// <summary>
        /// When the key is pressed.
        /// </summary>
        Down=1,

        /// <summary>
        /// When the key is released.
        /// </summary>
        Up = 2
    }
} // namespace Branevia.Input.Mapping
