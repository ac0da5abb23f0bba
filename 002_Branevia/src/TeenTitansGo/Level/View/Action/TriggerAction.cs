using UnityEngine;

namespace Branevia.TeenTitansGo.Level.View.Action
{
    /// <summary>
    /// Base class for every action that a trigger can run.
    /// </summary>
    public abstract class TriggerAction : MonoBehaviour
    {
        public abstract void Action();

        /// <summary>
        /// Public entry point that triggers call; subclasses implement Action.
        /// </summary>
        public void Trigger()
        {
            this.Action();
        }
    }
}
