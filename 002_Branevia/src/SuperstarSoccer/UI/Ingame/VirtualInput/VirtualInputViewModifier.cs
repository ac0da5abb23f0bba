/*
 * Base for the positioners and scalers, giving them the screen DPI and a large-screen test. A
 * screen taller than 4 inches counts as large; for example, 2048 px at 264 DPI is about 7.8 in.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    public abstract class VirtualInputViewModifier : MonoBehaviour
    {
        protected static float LargeScreenSize = 4.0f;

        protected static float DPI
        {
            get { return Screen.dpi; }
        }

        protected bool IsLargeScreen
        {
            get { return (Screen.height / DPI > LargeScreenSize); }
        }
    }
}
