/*
 * Analog input axes; PlayerMovement is the only member, with value 0.
 */
namespace Branevia.SuperstarSoccer.Input {
    public enum GameplayAxes {
        PlayerMovement,
    }
}
