/*
 * Left is 1 and Right is 2; Mine is -1, and Undefined is the default 0.
 */
namespace Branevia.SuperstarSoccer.Match {
    public enum FieldSide {
        Undefined = 0,
        Left,
        Right,
        Mine = -1,
    }
}
