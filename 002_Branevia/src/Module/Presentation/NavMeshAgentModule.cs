/*
 * Wraps the NavMeshAgent on the owning view's GameObject. It sets radius, acceleration and angular
 * speed in one call, and changes speed and destination separately. Init caches the agent, and
 * every other call writes straight to it.
 */
using UnityEngine;
using Branevia.Engine.Events;
using Branevia.Actors.Presentation;

namespace Branevia.Module.Presentation
{
    /// <summary>
    /// A navmesh agent module.
    /// </summary>
    public class NavMeshAgentModule : BaseModule<IActorView>, IDestructable, IViewModule
    {
        #region Members
        protected NavMeshAgent m_agent;
        #endregion

        #region Getters/Setters
        IActorView IViewModule.Owner
        {
            get { return base.Owner; }
        }
        #endregion

        #region Constructors
        #endregion

        #region Implementation
        public override void Init(IActorView p_owner)
        {
            base.Init(p_owner);

            MonoBehaviour mono = p_owner as MonoBehaviour;
            if (mono == null)
            {
                Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") NavMeshAgentModule won't work.");
                return;
            }
            // Only the owner's own GameObject is searched, not its children.
            this.m_agent = mono.GetComponent<NavMeshAgent>();
        }

        public void Setup(float p_radius, float p_acceleration, float p_angularSpeed)
        {
            this.m_agent.radius = p_radius;
            this.m_agent.acceleration = p_acceleration;
            this.m_agent.angularSpeed = p_angularSpeed;
        }

        public void SetSpeed(float p_speed)
        {
            this.m_agent.speed = p_speed;
        }

        public void SetDestination(Vector3 p_destination)
        {
            // Assigning destination asks the agent to plan a path to that point.
            this.m_agent.destination = p_destination;
        }

        public override void Destroy()
        {
            // The destroy signal is dispatched before the agent reference is dropped.
            base.Destroy();
            this.m_agent = null;
        }
        #endregion
    }
}
