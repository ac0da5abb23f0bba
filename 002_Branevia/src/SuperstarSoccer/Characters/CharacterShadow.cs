/*
 * Keeps the shadow at its start offset by subtracting the parent's local movement each frame; e.g.
 * a parent raised 0.5 lowers the shadow 0.5.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters {
    public class CharacterShadow : MonoBehaviour {
        private Vector3 m_defaultPosition;

        void Awake() {
            m_defaultPosition = transform.localPosition;
        }

        void LateUpdate() {
            transform.localPosition = m_defaultPosition - transform.parent.localPosition;
        }
    }
}
