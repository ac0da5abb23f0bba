/*
 * Blends a color toward the latest target set by LerpTo, moving the blend factor by the caller's
 * delta on each Update call. CurrentColor changes only inside Update.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
    public class ColorLerper
    {
        private bool m_firstTime;
        private Color m_newColor;
        private Color m_oldColor;
        private float m_currentFactor;
        private bool m_colorWasChanged;

        public ColorLerper()
        {
            m_firstTime = true;
        }

        public ColorLerper(Color p_defaultColor) : this()
        {
            LerpTo(p_defaultColor);
        }

        public Color CurrentColor { get; private set; }

        public void LerpTo(Color p_color)
        {
            m_newColor = p_color;
            m_colorWasChanged = true;
        }

        public void Update(float p_maxDelta)
        {
            if (m_colorWasChanged)
            {
                m_colorWasChanged = false;
                // A new target restarts the blend from the color currently shown, so changing
                // target mid-fade does not jump.
                m_oldColor = CurrentColor;
                m_currentFactor = 0;
            }

            // The very first Update snaps straight to the target (factor 1) instead of fading from
            // the default Color; after that, a delta of 0.25 reaches the target in four calls.
            if (m_firstTime)
            {
                m_firstTime = false;
                m_currentFactor = 1;
            }
            else
            {
                m_currentFactor = Mathf.Clamp01(m_currentFactor + p_maxDelta);
            }

            CurrentColor = Color.Lerp(m_oldColor, m_newColor, m_currentFactor);
        }
    }
}
