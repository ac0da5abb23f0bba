namespace Branevia.Engine.Events
{
    /// <summary>
    /// A common interface for every module that needs to update.
    /// </summary>
    public interface IUpdatable : IDestructable
    {
        /// <summary>
        /// Method that updates the module every frame.
        /// </summary>
        void Update();
    }
}
