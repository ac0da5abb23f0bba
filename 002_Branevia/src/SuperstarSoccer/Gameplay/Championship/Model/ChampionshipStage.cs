/*
 * RoundOf16 is 3 and Finals is 0, so earlier rounds have higher values; Finished is -1.
 */
namespace Branevia.SuperstarSoccer.Gameplay.Championship.Model {
    public enum ChampionshipStage {
        Finished = -1,
        Finals = 0,
        SemiFinals,
        QuarterFinals,
        RoundOf16
    }
}
