using UnityEngine;
using Branevia.Engine.Events;
using Branevia.Actors.Presentation;
using Branevia.Module.Presentation;
using Branevia.Input.Pointer.Presentation;

namespace Branevia.Module.Pointer
{
    /// <summary>
    /// A module that allows the mouse pointer to interact with the actor owner
    /// </summary>
    public class PointerInteractionModule : BaseModule<IActorView>, IDestructable, IViewModule
    {
        #region Members
        private PointerInteractionBehaviour m_behaviour;
        private MonoBehaviour m_monoOwner;
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Gets the interaction tag
        /// </summary>
        public int Tag
        {
            // These getters require Init to have succeeded; otherwise m_behaviour is null.
            get { return this.m_behaviour.TagValue; }
        }

        /// <summary>
        /// Gets the camera distance of the actor
        /// </summary>
        public float CameraDistance
        {
            get { return this.m_behaviour.CameraDistance; }
        }

        /// <summary>
        /// Gets the squared camera distance of the actor
        /// </summary>
        public float SqrCameraDistance
        {
            get { return this.m_behaviour.SqrCameraDistance; }
        }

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

            this.m_monoOwner = p_owner as MonoBehaviour;
            if (this.m_monoOwner == null)
            {
                Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") PointerInteractionModule won't work.");
                return;
            }

            // Adds a new component on every Init call.
            this.m_behaviour = this.m_monoOwner.gameObject.AddComponent<PointerInteractionBehaviour>();
            this.m_behaviour.Module = this;
        }
        #endregion
    }
}
