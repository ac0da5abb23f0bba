using Branevia.Actors.Presentation;
using Branevia.Engine.Events;

namespace Branevia.Module.Presentation
{
    /// <summary>
    /// A module in an actor view that manages presentation.
    /// </summary>
    public interface IViewModule : IModule
    {
        /// <summary>
        /// Set by Init; each view module belongs to a single actor view.
        /// </summary>
        IActorView Owner { get; }

        /// <summary>
        /// Expected to be called after the module is created via new(), since AddViewModule
        /// requires a parameterless constructor.
        /// </summary>
        void Init(IActorView owner);
    }
}
