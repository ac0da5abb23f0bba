namespace Branevia.Input.Mapping.Axis
{
    /// <summary>
    /// An abstract axis is responsible for computing input for an axis (of a device) based on key mappings.
    /// </summary>
    public interface IAxis1D
    {
        /// <summary>
        /// The value for this abstract axis.
        /// </summary>
        /// <value>A float value between the min and max values, including said min and max.</value>
        float Value { get; }

        /// <summary>
        /// A method that updates the value of this axis.
        /// This method takes no parameters; each Axis is assumed to contain all information required for its own update method, including min and max values, as well as key mappings.
        /// This method should compute the value based on each key's value, and store the result in this axis's internal value.
        /// </summary>
        void Update();
    }
} // namespace Branevia.Input.Mapping.Axis
