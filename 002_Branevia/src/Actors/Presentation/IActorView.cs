using Branevia.Actors.Business;
using Branevia.Engine.Events;
using Branevia.Module.Presentation;

namespace Branevia.Actors.Presentation
{
    /// <summary>
    /// The generic contract for a actor's view.
    /// </summary>
    public interface IActorView : IUpdatable
    {
        /// <summary>
        /// The parent actor used to create the view.
        /// </summary>
        IActor ParentActor { get; set; }

        /// <summary>
        /// The actor movement module.
        /// </summary>
        MoveModule Movement { get; }

        /// <summary>
        /// The actor animation module.
        /// </summary>
        AnimationModule Animation { get; }

        /// <summary>
        /// Adds an already-initialized module to the interface.
        /// </summary>
        T AddViewModule<T>() where T : IViewModule, new();

        /// <summary>
        /// Returns a module of the desired type.
        /// Returns the first module of the desired type that it finds!
        /// </summary>
        T GetViewModule<T>() where T : IViewModule;

        /// <summary>
        /// Returns all view modules of type T, whereas GetViewModule returns only the first match.
        /// </summary>
        T[] GetViewModules<T>() where T : IViewModule;

        /// <summary>
        /// Tells the view to create all of its default modules.
        /// </summary>
        void CreateDefaultViewModules();

    }
} // namespace Branevia.Actors.Presentation
