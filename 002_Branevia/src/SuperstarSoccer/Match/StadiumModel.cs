/*
 * Stadiums are numbered 1 to 6, Random sits apart at 999 and None is 0.
 */
namespace Branevia.SuperstarSoccer.Match {
    public enum StadiumModel {
        None = 0,
        AdventureTime,
        Clarence,
        Gumball,
        RegularShow,
        Steven,
        CNStadium,
        Random = 999,
    }
}
