using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Module.Utilities
{
    /// <summary>
    /// An object that is capable of selecting a target out of a list of targets, given certain selection parameters (see TargetSelector factory class).
    /// </summary>
    public interface ITargetSelector
    {
        /// <summary>
        /// p_cosAngle is a cosine threshold, e.g. 0.5 accepts targets within 60 degrees.
        /// </summary>
        Collider PickTarget(IList<Collider> p_targets, float p_cosAngle);
    }
}
