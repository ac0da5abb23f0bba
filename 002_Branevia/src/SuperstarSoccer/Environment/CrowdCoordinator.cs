/*
 * Places the particles of this object's ParticleSystem on the children of CrowdPositionsRoot,
 * particle i at child i. In the editor it repositions them every LateUpdate. In play mode it also
 * gives them a lifetime of float.MaxValue, writes them back once and disables itself.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment
{
    [ExecuteInEditMode]
    [RequireComponent(typeof(ParticleSystem))]
    public class CrowdCoordinator : MonoBehaviour
    {
        public Transform CrowdPositionsRoot;

        ParticleSystem m_particleSystem
        {
            get
            {
                return GetComponent<ParticleSystem>();
            }
        }

        private ParticleSystem.Particle[] m_cachedParticles;
        private int m_particleCount;

        void LateUpdate()
        {
            CacheParticles();

            ApplyCrowdPositions();

            if (Application.isPlaying)
            {
                SetInfiniteLifetime();
                m_particleSystem.SetParticles(m_cachedParticles, m_particleCount);
                enabled = false;
            }
        }

        void ApplyCrowdPositions()
        {
            if (CrowdPositionsRoot != null)
            {
                // Stops at the smaller of child count and live particle count, so extra children
                // or extra particles are left where they are.
                for (var i = 0; i < CrowdPositionsRoot.childCount && i < m_particleCount; i++)
                {
                    m_cachedParticles[i].position = CrowdPositionsRoot.GetChild(i).position;
                }
            }
            m_particleSystem.SetParticles(m_cachedParticles, m_particleCount);
        }

        void SetInfiniteLifetime()
        {
            for (var i = 0; i < m_particleCount; i++)
            {
                m_cachedParticles[i].lifetime = float.MaxValue;
            }
        }

        void CacheParticles()
        {
            // The buffer is reallocated only when maxParticles changes; GetParticles returns how
            // many live particles it copied in.
            if (m_cachedParticles == null || m_cachedParticles.Length != m_particleSystem.maxParticles)
            {
                m_cachedParticles = new ParticleSystem.Particle[m_particleSystem.maxParticles];
            }

            m_particleCount = m_particleSystem.GetParticles(m_cachedParticles);
        }
    }
}
