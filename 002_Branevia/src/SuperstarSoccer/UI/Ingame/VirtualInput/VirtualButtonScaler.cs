/*
 * Sizes an InControl touch button to a physical width in centimetres, picking the large-screen
 * size when the base class reports a large screen. As with the positioners, the size is reapplied
 * on each of the three frames after enabling in builds, and every frame in the editor. Nothing
 * runs while DPI is zero.
 */
using UnityEngine;
using InControl;
using System.Collections;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    [ExecuteInEditMode]
    public class VirtualButtonScaler : VirtualInputViewModifier
    {
        [Affix(" (cm)")]
        public float TargetSize = 1.8f;
        [Affix(" (cm)")]
        public float TargetSizeLargeScreen = 2.7f;

        void OnEnable()
        {
            if (Mathf.Abs(DPI) > 0.001f)
            {
                StartCoroutine(ResizeButtonCR());
            }
        }

        IEnumerator ResizeButtonCR()
        {
            if (Application.isEditor)
            {
                while (true)
                {
                    yield return null;

                    ResizeButton();
                }
            } 
            else
            {
                for (int l_i = 0; l_i < 3; ++l_i)
                {
                    yield return null;

                    ResizeButton();
                }
            }
        }

        void ResizeButton()
        {
            float l_size = IsLargeScreen ? TargetSizeLargeScreen : TargetSize;
            // At 326 DPI, 1.8 cm becomes 1.8 × 326 / 2.54 ≈ 231 px, used for both width and
            // height.
            float l_buttonSize = l_size * (DPI / 2.54f);
            Vector2 l_buttonSizeInPixels = new Vector2(l_buttonSize, l_buttonSize);

            TouchButtonControl l_control = GetComponent<TouchButtonControl>();
            l_control.button.SizeUnitType = TouchUnitType.Pixels;
            l_control.button.Size = l_buttonSizeInPixels;
        }
    }
}
