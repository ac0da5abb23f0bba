/*
 * Places an InControl touch button at a physical distance from its anchor. The offset is given in
 * centimetres, with a separate value for large screens, and is converted to pixels using the
 * screen DPI. In builds it is applied on each of the three frames after enabling; in the editor it
 * is reapplied every frame, so inspector edits show at once.
 */
using UnityEngine;
using InControl;
using System.Collections;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    [ExecuteInEditMode]
    public class VirtualButtonPositioner : VirtualInputViewModifier
    {
        [Affix(" (cm)")]
        public Vector2 TargetPositionFromAnchor = new Vector2(-1.0f, 1.0f);
        [Affix(" (cm)")]
        public Vector2 TargetPositionFromAnchorLargeScreen = new Vector2(-1.0f, 1.0f);

        void OnEnable()
        {
            // Skipped when DPI is zero, since every pixel offset would then be zero.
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

                    MoveButton();
                }
            } 
            else
            {
                for (int l_i = 0; l_i < 3; ++l_i)
                {
                    yield return null;

                    MoveButton();
                }
            }
        }

        void MoveButton()
        {
            Vector2 l_vec = IsLargeScreen ? TargetPositionFromAnchorLargeScreen : TargetPositionFromAnchor;
            // DPI / 2.54 is pixels per centimetre, so (-1, 1) cm at 254 DPI gives (-100, 100) px.
            Vector2 l_targetPosInPixels = l_vec * (DPI / 2.54f);

            TouchButtonControl l_control = GetComponent<TouchButtonControl>();
            l_control.OffsetUnitType = TouchUnitType.Pixels;
            l_control.Offset = l_targetPosInPixels;
        }
    }
}
