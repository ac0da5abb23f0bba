/*
 * Sizes the ring and knob of an InControl touch stick in centimetres, using larger values on large
 * screens, and sets the knob's travel range from the ring size. As with the other modifiers, it
 * applies on each of the three frames after enabling in builds and every frame in the editor. It
 * does nothing when DPI is zero.
 */
using UnityEngine;
using InControl;
using System.Collections;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    [ExecuteInEditMode]
    public class VirtualStickScaler : VirtualInputViewModifier
    {
        [Affix(" (cm)")]
        public float RingSize = 2.0f;
        [Affix(" (cm)")]
        public float KnobSize = 0.8f;
        [Affix(" (cm)")]
        public float RingSizeLargeScreen = 3.0f;
        [Affix(" (cm)")]
        public float KnobSizeLargeScreen = 1.2f;

        void OnEnable()
        {
            if (Mathf.Abs(DPI) > 0.001f)
            {
                StartCoroutine(ResizeStickCR());
            }
        }

        IEnumerator ResizeStickCR()
        {
            if (Application.isEditor)
            {
                while (true)
                {
                    yield return null;

                    ResizeStick();
                }
            } 
            else
            {
                for (int l_i = 0; l_i < 3; ++l_i)
                {
                    yield return null;

                    ResizeStick();
                }
            }
        }

        void ResizeStick()
        {
            float l_outerSize = IsLargeScreen ? RingSizeLargeScreen : RingSize;
            float l_innerSize = IsLargeScreen ? KnobSizeLargeScreen : KnobSize;

            float l_outerTargetSize = l_outerSize * (DPI / 2.54f);
            float l_innerTargetSize = l_innerSize * (DPI / 2.54f);
            // The knob may travel a quarter of the ring's pixel size. At 254 DPI a 2 cm ring is
            // 200 px, the 0.8 cm knob is 80 px, and the range is 50 px.
            float l_innerRange = 0.25f * l_outerTargetSize;

            Vector2 l_outerTargetSizeInPixels = new Vector2(l_outerTargetSize, l_outerTargetSize);
            Vector2 l_innerTargetSizeInPixels = new Vector2(l_innerTargetSize, l_innerTargetSize);

            //Set Sizes
            TouchStickControl l_control = GetComponent<TouchStickControl>();

            l_control.knobRange = l_innerRange;

            l_control.ring.SizeUnitType = TouchUnitType.Pixels;
            l_control.ring.Size = l_outerTargetSizeInPixels;

            l_control.knob.SizeUnitType = TouchUnitType.Pixels;
            l_control.knob.Size = l_innerTargetSizeInPixels;
        }
    }
}
