namespace Branevia.Engine.Events
{
    /// <summary>
    /// A common interface for every module / module.
    /// </summary>
    public interface IDestructable
    {
        /// <summary>
        /// The "destructor" method, for memory handling.
        /// </summary>
        void Destroy();
    }
}
