/*
 * Four clubs numbered 0 to 3 with no None member, so default(EPlayerClub) is Flamestrikers.
 */
namespace Branevia.SuperstarSoccer.UI {
    public enum EPlayerClub {
        Flamestrikers,
        Stonekeepers,
        Stormwingers,
        Wavesweepers,
    }
}
