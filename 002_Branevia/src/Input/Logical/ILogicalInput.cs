namespace Branevia.Input.Logical
{
    /// <summary>
    /// An interface describing a logical input: it translates directly computed axis information into intelligent, "understood" intentions, called commands.
    /// </summary>
    public interface ILogicalInput
    {
	/// <summary>
	/// The current object controlled by this logical input.
	/// </summary>
	/// <value>The controlled entity.</value>
	IControllable ControlledEntity { get; set; }

        /// <summary>
        /// Performs all the logical computations necessary 
        /// </summary>
        void UpdateInput();
    }
} // namespace Branevia.Input.Logical
