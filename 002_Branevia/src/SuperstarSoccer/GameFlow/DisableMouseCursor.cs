/*
 * Hides the mouse cursor and resets it to the default system image when the object awakes.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.GameFlow
{
    public class DisableMouseCursor : MonoBehaviour
    {
        private void Awake()
        {
            Cursor.visible = false;
            Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
        }
    }
}
