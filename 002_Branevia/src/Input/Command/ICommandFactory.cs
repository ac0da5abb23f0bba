namespace Branevia.Input.Command
{
    /// <summary>
    /// A type of object that is capable of generating commands.
    /// </summary>
    public interface ICommandFactory
    {
        /// <summary>
        /// Axis values come from the logical input layer and are wrapped into a command for an
        /// actor.
        /// </summary>
        MoveCommand CreateMoveCommand(float p_horizontal, float p_vertical);
        /// <summary>
        /// Takes the destination as separate world coordinates rather than as a vector.
        /// </summary>
        NavMeshAgentDestinationCommand CreateNavMeshAgentDestinationCommand(float p_x, float p_y, float p_z);
    }
} // namespace Branevia.Input.Command
