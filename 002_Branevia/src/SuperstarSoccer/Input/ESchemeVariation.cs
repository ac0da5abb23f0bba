namespace Branevia.SuperstarSoccer.Input {
    /// <summary>
    /// For single joystick inputs (virtual or physical), these are so we can modularize further which input mapping is being used.
    /// </summary>
    public enum ESchemeVariation {
        /// <summary>
        /// Default is 0, so an unset variation reads as Default.
        /// </summary>
        Default = 0,
        VariationA = 1,
        VariationB = 2,
    }
}
