using Branevia.Engine.Events;
using Branevia.Module.Signals;

namespace Branevia.Module
{
    /// <summary>
    /// A base module.
    /// </summary>
    public class BaseModule<T> : IDestructable, IModule
    {
        #region Members
        protected T m_owner;

        protected ModuleDestroyedSignal m_destroySignal;
        #endregion

        #region Getters/Setters
        /// <summary>
        /// Gets the module's owner.
        /// </summary>
        public T Owner
        {
            get { return this.m_owner; }
        }

        /// <summary>
        /// Gets the destroy signal of this module.
        /// </summary>
        public ModuleDestroyedSignal OnDestroySignal
        {
            get { return this.m_destroySignal; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Default constructor.
        /// </summary>
        public BaseModule()
        {
            this.m_destroySignal = new ModuleDestroyedSignal();
        }
        #endregion

        #region Implementation
        public virtual void Init(T p_owner)
        {
            this.m_owner = p_owner;
        }

        /// <summary>
        /// Overrides must call this, or holders are never told the module went away.
        /// </summary>
        public virtual void Destroy()
        {
            this.m_destroySignal.Dispatch(this);
        }
        #endregion
    }
}
