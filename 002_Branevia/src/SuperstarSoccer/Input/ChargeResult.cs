namespace Branevia.SuperstarSoccer.Input {
    /// <summary>
    /// The different outcomes of a charging prediction.
    /// </summary>
    /// <seealso cref="ChargeController"/>
    public enum ChargeResult {
        Normal = 0,
        Strong,
        Perfect
    }
}
