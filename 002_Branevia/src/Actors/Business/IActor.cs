using Branevia.Actors.Presentation;
using Branevia.Engine.Events;
using Branevia.Module.Business;

namespace Branevia.Actors.Business
{
    /// <summary>
    /// The interface for every actor game logic object.
    /// An actor is any logic entity in the game. It can be an ally character, an enemy, the boss, the scene; if it needs this entity to exist, then it's an actor.
    /// </summary>
    public interface IActor : IUpdatable
    {
        /// <summary>
        /// The presentation counterpart of this logic actor.
        /// </summary>
        IActorView View { get; }

        /// <summary>
        /// Adds an already-initialized module to the interface.
        /// </summary>
        T AddControllerModule<T>() where T : IControllerModule, new();

        /// <summary>
        /// Returns a module of the desired type.
        /// Returns the first module of the desired type that it finds!
        /// </summary>
        T GetControllerModule<T>() where T : IControllerModule;

        /// <summary>
        /// Returns every module assignable to T, whereas GetControllerModule returns only the first
        /// match.
        /// </summary>
        T[] GetControllerModules<T>() where T : IControllerModule;

        /// <summary>
        /// Intended to populate the modules an actor of this type needs by default.
        /// </summary>
        void CreateDefaultControllerModules();

}
} // namespace Branevia.Actors.Business
