/*
 * Mirrors an InControl touch button with a separately instantiated visual. Start spawns the prefab
 * under this object on the virtual-joystick layer, cancels inherited scale and applies the
 * material. Each Update then rescales the visual to the touch button's world size and refreshes
 * its label. The label shows one of two localization keys, depending on whether the local player's
 * side last had the ball.
 */
using Branevia.Utilities;
using InControl;
using UnityEngine;

using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.UI.Ingame.VirtualInput
{
    public class VirtualButtonChaser : MonoBehaviour
    {
        public GameObject ButtonPrefab;
        public Material ButtonMaterial;

        public string HasBallLocalizationKey;
        public string NoBallLocalizationKey;

        // Component Private Members
        VirtualButtonComponent m_button;

        RectTransform m_buttonRect;
        TouchButtonControl m_chase;

        bool m_hasBall;

        void Start()
        {
            m_chase = GetComponent<TouchButtonControl>();

            //Setup Button
            m_button = Instantiate(ButtonPrefab).GetComponent<VirtualButtonComponent>();

            m_button.transform.SetParent(transform, false);
            m_button.transform.localPosition = Vector3.zero;
            m_button.transform.localRotation = Quaternion.identity;

            GameObjectTools.MoveToLayerRecursive(m_button.gameObject, "InControlVirtualJoystick");

            m_buttonRect = m_button.GetComponent<RectTransform>();

            // Runs only here, so scale changes made to ancestors after Start are not cancelled.
            FixGlobalScale();

            m_button.SetMaterial(ButtonMaterial);

            //Update Text
            UpdateText(true);
        }

        void Update()
        {
            // World size divided by rect size gives the scale at which the rect covers the button.
            // For example, a world size of 2×1 over a 100×50 rect gives a scale of 0.02×0.02.
            Vector2 l_buttonSize = m_chase.button.WorldSize;
            l_buttonSize.x /= m_buttonRect.rect.size.x;
            l_buttonSize.y /= m_buttonRect.rect.size.y;

            m_button.transform.localScale = new Vector3(l_buttonSize.x, l_buttonSize.y, 1.0f);

            UpdateText();
        }

        /// <summary>
        /// Dividing local scale by lossy scale on each axis makes the lossy scale 1. Under a parent
        /// of scale 2, a local scale of 1 becomes 0.5.
        /// </summary>
        void FixGlobalScale()
        {
            Vector3 l_inverseScale = transform.lossyScale;
            Vector3 l_localScale = transform.localScale;

            l_inverseScale.x = l_localScale.x / l_inverseScale.x;
            l_inverseScale.y = l_localScale.y / l_inverseScale.y;
            l_inverseScale.z = l_localScale.z / l_inverseScale.z;

            transform.localScale = l_inverseScale;
        }


        void UpdateText(bool p_force = false)
        {
            // The local side is Left only when the left team is locally controlled; otherwise it
            // is Right.
            FieldSide allySide = MatchController.LeftTeamControl == TeamControl.LocalPlayer ? FieldSide.Left : FieldSide.Right;
            bool hasPlayerBall = (MatchController.LastSideWithBall == allySide);
            // The label is rewritten only when the ball state changes, or on the forced call from
            // Start, so Update does not re-localize every frame.
            if (m_hasBall != hasPlayerBall || p_force)
            {
                //Change status to revert
                m_hasBall = hasPlayerBall;

                //Display button text
                m_button.SetText(hasPlayerBall ? HasBallLocalizationKey : NoBallLocalizationKey);
            }
        }
    }
}
