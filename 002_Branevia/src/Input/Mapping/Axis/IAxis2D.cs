using UnityEngine;

namespace Branevia.Input.Mapping.Axis
{
    /// <summary>
    /// Serves the same purpose as a @"Branevia.Input.Mapping.Axis.IAxis1D", but returns a two-dimensional value rather than a one-dimensional one.
    /// </summary>
    public interface IAxis2D
    {
        /// <summary>
        /// The two-dimensional value for this axis.
        /// </summary>
        /// <value>A two-dimensional float value, Value.x between 0 and 1, Value.y between -1 and 1.</value>
        Vector2 Value { get; }

        /// <summary>
        /// Analogous to the update method for IAxis1D, this method computes and stores the two-dimensional value of this axis.
        /// </summary>
        void Update();
    }
} // namespace Branevia.Input.Mapping.Axis
