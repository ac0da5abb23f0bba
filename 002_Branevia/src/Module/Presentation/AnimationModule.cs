/*
 * Finds the Animator on the owning view's GameObject, or failing that among its children, and
 * passes trigger and bool parameters to it by name. Both setters need Init to have found an
 * Animator.
 */
using UnityEngine;
using Branevia.Engine.Events;
using Branevia.Actors.Presentation;

namespace Branevia.Module.Presentation
{
    /// <summary>
    /// A basic animations module.
    /// </summary>
    public class AnimationModule : BaseModule<IActorView>, IDestructable, IViewModule
    {
        #region Members
        protected Animator m_animator;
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
                Debug.LogWarning("Attached to a non-MonoBehaviour ActorView (" + p_owner + ") AnimationModule won't work.");
                return;
            }
            this.m_animator = mono.GetComponent<Animator>();
            if (this.m_animator == null)
            {
                // GetComponentInChildren also searches the object itself, so this fallback matters
                // mostly for child objects.
                this.m_animator = mono.GetComponentInChildren<Animator>();
            }
        }

        public void SetTrigger(string p_trigger)
        {
            // m_animator is set only in Init, so this call relies on a MonoBehaviour owner with an
            // Animator on itself or a child.
            this.m_animator.SetTrigger(p_trigger);
        }

        public void SetBool(string p_name, bool p_val)
        {
            this.m_animator.SetBool(p_name, p_val);
        }
        #endregion
    }
}
