/*
 * Moves any rotation applied to this object onto Target each LateUpdate. The rotation relative to
 * the parent is measured, reset to identity and added into m_currentRotation, which becomes
 * Target's world rotation. For example, a 10° Y turn this frame adds 10° to Target.
 */
using System;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment
{
    public class RotationTransfer : MonoBehaviour
    {
        public Transform Target;

        private Quaternion m_currentRotation = Quaternion.identity;

        private void Start()
        {
            TransferRotation();
        }

        private void LateUpdate()
        {
            TransferRotation();
        }

        private void TransferRotation()
        {
            Quaternion parentRotation = transform.parent != null ? transform.parent.rotation : Quaternion.identity;
            Quaternion deltaRotation = transform.rotation * Quaternion.Inverse(parentRotation);
            transform.localRotation = Quaternion.identity; // Reset rotation before going to to the parent.
            m_currentRotation = deltaRotation * m_currentRotation;
            Target.rotation = m_currentRotation;
        }
    }
}
