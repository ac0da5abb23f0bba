using Branevia.Actors.Business;
using Branevia.Engine.Events;

namespace Branevia.Module.Business
{
    /// <summary>
    /// A module in an mClass that manages logic.
    /// </summary>
    public interface IControllerModule : IModule
    {
        /// <summary>
        /// Set by Init; a module serves exactly one actor.
        /// </summary>
        IActor Owner { get; }

        /// <summary>
        /// Expected to be called right after construction, since AddControllerModule requires a
        /// parameterless constructor.
        /// </summary>
        void Init(IActor owner);
    }
}
