/*
 * Moves the owner's transform on the world XZ plane at Speed units per second and turns it to face
 * the direction of travel. Init sets Speed to 5 and caches the transform, so Move needs Init to
 * have run with a MonoBehaviour owner.
 */
using UnityEngine;
using Branevia.Engine.Events;
using Branevia.Actors.Presentation;

namespace Branevia.Module.Presentation
{
    /// <summary>
    /// Move module used to move ActorView objects
    /// </summary>
    public class MoveModule : BaseModule<IActorView>, IDestructable, IViewModule
    {
        #region Members
        protected Transform m_transform;
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Gets the movement speed
        /// </summary>
        public float Speed { get; set; }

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
            this.Speed = 5;

            MonoBehaviour mono = p_owner as MonoBehaviour;
            if (mono == null)
            {
                Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") MoveModule won't work.");
                return;
            }
            this.m_transform = mono.transform;
        }

        public void Move(float p_horizontal, float p_vertical)
        {
            // The inputs scale the step for this frame. Example: Speed 5 at 60 fps with horizontal
            // 1 moves about 0.083 units along x per frame.
            float frameSpeed = this.Speed * Time.deltaTime;
            this.m_transform.position += new Vector3(p_horizontal*frameSpeed, 0, p_vertical*frameSpeed);
            if (p_horizontal != 0 || p_vertical != 0)
            {
                // Using the negated Atan2 angle as yaw turns the object's local +x axis along the
                // movement. For input (0,1), the angle is 90 and the yaw is -90. Zero input skips
                // this step, so the last facing is kept.
                float angle = Mathf.Atan2(p_vertical, p_horizontal) * Mathf.Rad2Deg;
                this.m_transform.rotation = Quaternion.Euler(new Vector3(0, -angle, 0));
            }
        }
        #endregion
    }
}
