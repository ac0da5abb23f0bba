/*
 * Audio snapshot targets: menu-state snapshots 0 to 3, and stadium snapshots in a separate block
 * from 10 to 15.
 */
namespace Branevia.SuperstarSoccer.Sound {
    public enum ETargetAudioSnapshot {
        Menu = 0,
        Pause,
        EndMatch,
        Comic,

        AdventureTimeStadium = 10,
        TallaVexStadium,
        ClarenceStadium,
        GumballStadium,
        RegularShowStadium,
        StevenUniverseStadium,
    }
}
