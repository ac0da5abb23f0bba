/*
 * Named signals for match start, resume, position reset, background flag and the kickoff camera.
 */
namespace Branevia.SuperstarSoccer.Animation
{
    public enum AnimationSignal
    {
        MatchStart,
        ResetPositions,
        MatchResume,
        ShowBGFlag,
        HideBGFlag,
        StartKickoffCameraTransition
    }
}
