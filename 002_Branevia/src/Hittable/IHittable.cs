using Branevia.Actors.Presentation;

namespace Branevia.Hittable
{
    /// <summary>
    /// Minimum contract for an entity within the game's world that can be hit by actions in the game NOT triggered by a direct player action.
    /// In other words, something either Homeless or not considered an actor can be hit by IHittable only.
    /// </summary>
    public interface IHittable
    {
        /// <summary>
        /// Entities that are not actors may still expose a view, or none.
        /// </summary>
        IActorView View { get; }

        /// <summary>
        /// Is triggered when the entity has been hit by an attack.
        /// </summary>
        /// <param name="p_attackData">Information related about the attack, such as damage and so forth.</param>
        void OnHit(AttackData p_attackData);
    }
}
