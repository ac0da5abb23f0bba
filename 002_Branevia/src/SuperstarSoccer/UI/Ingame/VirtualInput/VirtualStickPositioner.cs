/*
 * Places an InControl touch stick at a physical distance from its anchor, converting the
 * centimetre offset to pixels with the screen DPI. A separate offset applies on large screens. The
 * offset is applied on each of the three frames after enabling in builds, and every frame in the
 * editor.
 */
using UnityEngine;
using InControl;
using System.Collections;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    [ExecuteInEditMode]
    public class VirtualStickPositioner : VirtualInputViewModifier
    {
        [Affix(" (cm)")]
        public Vector2 TargetPositionFromAnchor = new Vector2(1.0f, 1.0f);
        [Affix(" (cm)")]
        public Vector2 TargetPositionFromAnchorLargeScreen = new Vector2(1.0f, 1.0f);

        void OnEnable()
        {
            // Skipped when DPI is zero, since the pixel offset would collapse to zero.
            if (Mathf.Abs(DPI) > 0.001f)
            {
                StartCoroutine(MoveButtonCR());
            }
        }

        IEnumerator MoveButtonCR()
        {
            if (Application.isEditor)
            {
                while (true)
                {
                    yield return null;

                    MoveStick();
                }
            } 
            else
            {
                for (int l_i = 0; l_i < 3; ++l_i)
                {
                    yield return null;

                    MoveStick();
                }
            }
        }

        void MoveStick()
        {
            Vector2 l_vec = IsLargeScreen ? TargetPositionFromAnchorLargeScreen : TargetPositionFromAnchor;
            // (1, 1) cm at 254 DPI gives (100, 100) px from the anchor.
            Vector2 l_targetPosInPixels = l_vec * (DPI / 2.54f);

            TouchStickControl l_control = GetComponent<TouchStickControl>();
            l_control.OffsetUnitType = TouchUnitType.Pixels;
            l_control.Offset = l_targetPosInPixels;
        }
    }
}
