using System.Collections.Generic;
using Branevia.Input.Command;

namespace Branevia.Input.Logical
{
    /// <summary>
    /// An interface for an object capable of being controlled by the logical input layer.
    /// </summary>
    public interface IControllable
    {
	/// <summary>
	/// The queue of commands currently stored in the controller object. 
	/// </summary>
	/// <value>A FIFO list of input commands.</value>
	Queue<IInputCommand> CommandQueue { get; }

        /// <summary>
        /// Adds the specified command to the queue.
        /// </summary>
        /// <param name="p_command">Command to add to the queue.</param>
        void AddCommand(IInputCommand p_command);
    }
} // namespace Branevia.Input.Logical
