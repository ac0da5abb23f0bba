/// <summary>
/// Fade status for camera image effect.
/// </summary>
public enum FadeInOutStatus
{
    /// <summary>
    /// The AfterCollision variants wait for a collision before fading.
    /// </summary>
    In,
    Out,
    InOut,

    In_OutAfterCollision,
    InAfterCollision,
    OutAfterCollision,
    InOutAfterCollision
}
