/*
 * Input command that holds a world destination and passes it to the actor's NavMeshAgentModule
 * when executed. The parameterless constructor leaves it at the origin until SetDestination is
 * called.
 */
using UnityEngine;
using Branevia.Actors.Business;
using Branevia.Module.Presentation;

namespace Branevia.Input.Command
{
    public class NavMeshAgentDestinationCommand : IInputCommand
    {

        private Vector3 m_destination;

        public NavMeshAgentDestinationCommand()
        {

        }

        public NavMeshAgentDestinationCommand(float p_x, float p_y, float p_z)
        {
            m_destination = new Vector3(p_x, p_y, p_z);
        }

        public void SetDestination(float p_x, float p_y, float p_z)
        {
            m_destination = new Vector3(p_x, p_y, p_z);
        }

        public void Execute(IActor p_actor)
        {
            // The module is looked up on each Execute rather than stored.
            NavMeshAgentModule navMeshAgent = p_actor.View.GetViewModule<NavMeshAgentModule>();
            navMeshAgent.SetDestination(m_destination);
        }
    }
}
