/*
 * Each placement equals its finishing rank; Disqualified is 0 and NotFinished is -1.
 */
namespace Branevia.SuperstarSoccer.Gameplay.Championship.Model {
    public enum EPlayerStanding {
        NotFinished = -1,
        Disqualified = 0,
        First = 1,
        Second = 2,
        Third = 3,
    }
}
