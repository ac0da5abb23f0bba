/*
 * Kinds of pointer event that a pointer context receives and handles.
 */
namespace Branevia.Input.Pointer
{
    public enum PointerInputEvent
    {
        Down,
        Hold,
        Move,
        Up,
        Cancel,
    }
}
