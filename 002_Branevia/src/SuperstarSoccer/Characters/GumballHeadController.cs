/*
 * Turns a head toward the camera and flips a child between facing left and right. Each Update aims
 * this transform along a look-at override if one is set, else opposite the main camera's forward,
 * else Vector3.back. Its up is blended from world up toward the parent's up. When RotationTargetY
 * is set, it turns about Y between identity and 180 degrees toward the side RootMotionNode faces.
 * LateUpdate then cancels the parent's scale and pins KeepThisAlwaysOnZero to its parent's origin.
 */
using Branevia.SuperstarSoccer.Actor;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class GumballHeadController : ActorComponent<CharacterActor> {
        public Transform RotationTargetY;
        public float RotateSpeed = 10f;
        /// <summary>
        /// 0 keeps the head's up at world up; 1 uses the parent's up.
        /// </summary>
        public float NeckRotationPercent = 0.5f;
        public bool Invert;
        public RuntimeAnimatorController UIAnimationController;
        public Transform KeepThisAlwaysOnZero;

        private Quaternion m_facingRightRotation;
        private Quaternion m_facingLeftRotation;
        private float m_facingRightFactor;

        private float m_facingDirection;
        /// <summary>
        /// The getter reads the current blend, not the requested direction, so a flip can only be
        /// reversed after the turn crosses the midpoint.
        /// </summary>
        private bool m_isFacingRight { // Wrapper to make m_facingDirection easier to be used.
            get { return m_facingRightFactor > 0.5f; }
            set { m_facingDirection = value ? 1 : -1; }
        }

        private bool m_firstRotation;

        private bool m_hasLookAtOverride;
        private Vector3 m_lookAtOverride;

        private CharacterModelInfo m_modelInfo;

        public void SetLookAtOverride(Vector3 p_point) {
            m_hasLookAtOverride = true;
            m_lookAtOverride = p_point;
        }
        public void ClearDirectionOverride() {
            m_hasLookAtOverride = false;
        }

        void Awake() {
            m_facingRightRotation = Quaternion.identity;
            m_facingLeftRotation = Quaternion.AngleAxis(180, Vector3.up);
            m_modelInfo = GetComponentInParent<CharacterModelInfo>();
            m_isFacingRight = true;
        }
        void OnEnable() {
            // Makes the next Update snap the turn instead of animating it.
            m_firstRotation = true;
        }

        void Update() {
            Vector3 dirToCamera;
            if (m_hasLookAtOverride) {
                dirToCamera = (m_lookAtOverride - transform.position).normalized;
            }
            else if (Camera.main != null) {
                dirToCamera = -Camera.main.transform.forward;
            }
            else {
                dirToCamera = Vector3.back;
            }

            Vector3 up = Vector3.Lerp(Vector3.up, transform.parent.up, NeckRotationPercent);
            transform.LookAt(transform.position + dirToCamera, up);

            if (RotationTargetY != null) {
                Vector3 fwd = m_modelInfo != null ? m_modelInfo.RootMotionNode.forward : Vector3.right;

                // The ±0.1 dead zone stops small x wobble of the facing from flipping the head.
                if (!m_isFacingRight && fwd.x > 0.1f) {
                    m_isFacingRight = true;
                }
                else if (m_isFacingRight && fwd.x < -0.1f) {
                    m_isFacingRight = false;
                }

                if (m_firstRotation) {
                    m_firstRotation = false;
                    // Snaps to the requested side: direction 1 gives factor 1, and -1 gives factor
                    // 0.
                    m_facingRightFactor = Mathf.InverseLerp(-1f, 1, m_facingDirection);
                }
                else {
                    // Example: RotateSpeed 10 at 60 fps moves the factor about 0.17 per frame, so
                    // a full turn takes about 6 frames.
                    m_facingRightFactor = Mathf.Clamp01(m_facingRightFactor + m_facingDirection * RotateSpeed * Time.deltaTime);
                }

                // Invert swaps the ends, making factor 1 the 180-degree rotation.
                Quaternion startRotation = Invert ? m_facingRightRotation : m_facingLeftRotation;
                Quaternion endRotation = Invert ? m_facingLeftRotation : m_facingRightRotation;
                RotationTargetY.localRotation = Quaternion.Lerp(startRotation, endRotation, m_facingRightFactor);
            }
        }

        void LateUpdate() {
            // Sets local scale to the reciprocal of the parent's, e.g. a parent at (2, 2, 2) gives
            // (0.5, 0.5, 0.5). It is skipped when the squared length of the parent's scale is at
            // most 1.01.
            if (transform.parent.localScale.sqrMagnitude > 1.01f) {
                Vector3 parentScale = transform.parent.localScale;
                transform.localScale = new Vector3(1f / parentScale.x, 1f / parentScale.y, 1f / parentScale.z);
            }

            if (KeepThisAlwaysOnZero != null) {
                KeepThisAlwaysOnZero.localPosition = Vector3.zero;
            }
        }
    }
}
