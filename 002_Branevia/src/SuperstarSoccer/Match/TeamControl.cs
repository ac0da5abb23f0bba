/*
 * Sets who drives a team: local player, remote player or AI; Undefined is 0.
 */
namespace Branevia.SuperstarSoccer.Match {
    public enum TeamControl {
        Undefined = 0,
        LocalPlayer,
        RemotePlayer,
        AI,
    }
}
