/*
 * Builds a new move or navmesh destination command from raw float values on each call, with no
 * reuse or validation.
 */
using Branevia.Actors;

namespace Branevia.Input.Command
{
    public class CommandFactory : ICommandFactory
    {
        public MoveCommand CreateMoveCommand(float p_horizontal, float p_vertical)
        {
            return new MoveCommand(p_horizontal, p_vertical);
        }

        public NavMeshAgentDestinationCommand CreateNavMeshAgentDestinationCommand(float p_x, float p_y, float p_z)
        {
            return new NavMeshAgentDestinationCommand(p_x, p_y, p_z);
        }
    }
}
