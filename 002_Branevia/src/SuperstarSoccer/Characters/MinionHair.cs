using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters
{
    /// <summary>
    /// Extra stuff to identify hair of minions.
    /// </summary>
    public class MinionHair : MonoBehaviour
    {
        /// <summary>
        /// Natively, the object's name will be used as the name of the hair. However, if you need to define something different from the object name,
        /// you can write in here.
        /// </summary>
        public string NameOverride = string.Empty;

        /// <summary>
        /// If no name is defined in the inspector, the object name is used.
        /// </summary>
        public string Name
        {
            // An empty or null override falls back to the GameObject name.
            get
            {
                if (!string.IsNullOrEmpty(this.NameOverride))
                    return this.NameOverride;
                return this.gameObject.name;
            }
        }
    }
}
