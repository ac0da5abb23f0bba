/*
 * Each LateUpdate projects WorldTarget into normalized screen coordinates through the parent
 * HudView. The position is smoothed, optionally clamped inside the border margins, turned back
 * into a HUD-local position and applied to UITarget, or to this transform if UITarget is unset.
 * Subclasses read m_screenPos and m_clampedScreenPos after calling base.LateUpdate.
 */
using Branevia.SuperstarSoccer.UI.Ingame.View;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    class WorldTransformAlignedComponent : MonoBehaviour
    {
        public Transform                  WorldTarget;
        public Transform                  UITarget;
        public float                      FilterStrength = 0.1f;
        public bool                       ClampToBorder;
        public Vector2                    BottomLeftBorder = new Vector2(0.0f, 0.0f);
        public Vector2                    TopRightBorder = new Vector2(0.0f, 0.0f);
        /// <summary>
        /// The smoothed screen position before clamping, which can lie outside 0 to 1.
        /// </summary>
        protected Vector2                 m_screenPos;
        protected Vector2                 m_clampedScreenPos;

        private HudView                   _hud;
        private HudView                   m_hud
        {
            get
            {
                if( _hud == null )
                {
                    _hud = GetComponentInParent<HudView>();
                }
                return _hud;
            }
        }

        protected virtual void LateUpdate()
        {
            if( WorldTarget != null )
            {
                Transform target = UITarget != null ? UITarget : transform;

                Vector3 screenPos = m_hud.GetNormalizedScreenPositionFromWorldPos( WorldTarget.position );
                // The new position is the first argument, so t = FilterStrength × deltaTime is the
                // weight kept from the old position. With 0.1 and 0.02 that gives 0.002, which is
                // almost entirely the new position.
                m_screenPos = Vector2.LerpUnclamped( screenPos, m_screenPos, FilterStrength * Time.deltaTime );

                m_clampedScreenPos = m_screenPos;

                if( ClampToBorder )
                {
                    float aspect = m_hud.GetScreenAspectRatio();
                    // Only the horizontal margins are scaled by the aspect ratio. For example, a
                    // margin of 0.05 and an aspect of 2 limit x to the range 0.1 to 0.9.
                    m_clampedScreenPos.x = Mathf.Clamp( m_clampedScreenPos.x, aspect * BottomLeftBorder.x, 1.0f - aspect * TopRightBorder.x );
                    m_clampedScreenPos.y = Mathf.Clamp( m_clampedScreenPos.y, BottomLeftBorder.y, 1.0f - TopRightBorder.y );
                }

                // Keeps the transform's current local z, so only the on-screen position changes.
                Vector3 localPos = m_hud.GetLocalPositionFromNormalizedScreenPosition( m_clampedScreenPos, transform.localPosition.z );
                target.transform.localPosition = localPos;
            }
        }
    }
}
