/*
 * Lazily finds and caches the nearest T on this object or its parents; the setter overrides it.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Actor
{
    public class ActorComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        T m_actor;

        public T Actor { get { if (m_actor == null) { m_actor = GetComponentInParent<T>(); } return m_actor; } set { m_actor = value; } }
    }
}
