/*
 * Wraps the button's visual parts. SetText swaps the label's localization key and re-localizes it
 * immediately, and SetMaterial replaces the renderer's material.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    public class VirtualButtonComponent : MonoBehaviour
    {
        public TextLocalize LabelLocalizer;
        public Renderer ButtonRenderer;

        public void SetText(string p_localizationKey)
        {
            LabelLocalizer.Key = p_localizationKey;
            LabelLocalizer.Localize();
        }

        public void SetMaterial(Material p_material)
        {
            ButtonRenderer.material = p_material;
        }
    }
}
