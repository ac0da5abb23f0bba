/*
 * Captain is 0 and the three children are 1 to 3; GoalKeeper jumps to 5, which leaves 4 unused.
 */
namespace Branevia.SuperstarSoccer.Match {
    public enum TeamPosition {
        Undefined = -1,
        Captain,
        Child1,
        Child2,
        Child3,

        GoalKeeper = 5,
    }
}
