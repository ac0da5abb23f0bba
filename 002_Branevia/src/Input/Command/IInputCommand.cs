using Branevia.Actors.Business;

namespace Branevia.Input.Command
{
    /// <summary>
    /// A command pattern unit: queued by IControllable and run later against an actor.
    /// </summary>
    public interface IInputCommand
    {
        /// <summary>
        /// Invokes the operation contained in this command.
        /// </summary>
        /// <param name="p_actor">The actor upon which to invoke this command.</param>
        void Execute(IActor p_actor);
    }
} // namespace Branevia.Input.Command
