/*
 * Turns animation root motion into a per-frame world-space translation and rotation delta and
 * publishes it on OnRootMotionApply for other components to apply. In automatic mode it forwards
 * the Animator's own delta each LateUpdate. In manual mode it follows a chosen root node's local
 * pose. It dispatches only when that pose changed, drops backward local movement and flattens
 * vertical movement.
 */
using Branevia.SuperstarSoccer.Actor;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    [RequireComponent(typeof(Animator))]
    public class RootMotionDispatcher : ActorComponent<CharacterActor>
    {
        public bool DoManualMotion;
        [HideInInspector]
        public Transform RootMotionNode;

        public Signal<Vector3, Quaternion> OnRootMotionApply = new Signal<Vector3, Quaternion>();

        private Animator m_animator;

        private Vector3 m_lastRootPosition;
        /// <summary>
        /// The previous local pose of RootMotionNode. The first manual frame measures from the
        /// origin and identity rotation.
        /// </summary>
        private Quaternion m_lastRootRotation = Quaternion.identity;

        
        private void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        void LateUpdate()
        {
            if (DoManualMotion)
            {
                if (RootMotionNode != null)
                {

                    // Frames with no change in the node's pose dispatch nothing.
                    if (m_lastRootPosition != RootMotionNode.localPosition || m_lastRootRotation != RootMotionNode.localRotation)
                    {
                        Vector3 localDifference = RootMotionNode.localPosition - m_lastRootPosition;
                        // Negative local z is clamped to 0, so the node moving backward never
                        // pushes the character back.
                        localDifference.z = Mathf.Max(localDifference.z, 0f);
                        // TransformPoint applies this object's rotation and scale to the local
                        // offset. Subtracting the position leaves only the world displacement.
                        Vector3 worldMotion = transform.TransformPoint(localDifference) - transform.position;
                        // The rotation between the previous and current local rotation of the
                        // node.
                        Quaternion rotationMotion = Quaternion.Inverse(m_lastRootRotation) * RootMotionNode.localRotation;
                        m_lastRootPosition = RootMotionNode.localPosition;

                        m_lastRootRotation = RootMotionNode.localRotation;

                        worldMotion.y = 0;
                        OnRootMotionApply.Dispatch(worldMotion, rotationMotion);
                    }
                }
            }
            else
            {
                // Automatic mode dispatches every LateUpdate, even when the delta is zero.
                Vector3 worldMotion = m_animator.deltaPosition;
                Quaternion rotationMotion = m_animator.deltaRotation;
                OnRootMotionApply.Dispatch(worldMotion, rotationMotion);
            }
        }
    }
}
