/*
 * Spawns and recycles ParticleInstance prefabs through ObjectPool. Every spawn overload funnels
 * into the one that takes a parent, rotation and displacement. That overload rejects a null
 * prefab, creates a pool, activates the pooled object and returns its component of the requested
 * type. Recycle deactivates an instance and hands it back, and ParticleInstance.Despawn calls it.
 */
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    public static class ParticleSpawner
    {
        public static T Spawn<T>(T p_particlePrefab, Vector3 p_position) where T : ParticleInstance
        {
            // With no parent, the world position is passed as the displacement argument.
            return Spawn(p_particlePrefab, null, Quaternion.identity, p_position);
        }

        public static T Spawn<T>(T p_particlePrefab, Vector3 p_position, Quaternion p_rotation) where T : ParticleInstance
        {
            return Spawn(p_particlePrefab, null, p_rotation, p_position);
        }

        public static T Spawn<T>(T p_particlePrefab, Transform p_parent) where T : ParticleInstance
        {
            return Spawn(p_particlePrefab, p_parent, Quaternion.identity, Vector3.zero);
        }

        public static T Spawn<T>(T p_particlePrefab, Transform p_parent, Quaternion p_rotation, Vector3 p_displacement) where T : ParticleInstance
        {
            if (!IsValidParticle(p_particlePrefab))
            {
                Debug.LogFormat("[ParticleSpawner::Spawn] Trying to spawn an invalid particle. Prefab info: {0}", p_particlePrefab);
                return null;
            }

            // Runs before every spawn with an initial size of one, so spawning does not rely on an
            // earlier call to CreatePool below.
            ObjectPool.CreatePool(p_particlePrefab, 1);
            GameObject particleInstance = ObjectPool.Spawn(p_particlePrefab.gameObject, p_parent, p_displacement, p_rotation);
            particleInstance.SetActive(true);

            return particleInstance.GetComponent<T>();
        }

        private static bool IsValidParticle(ParticleInstance p_prefab)
        {
            return p_prefab != null;
        }

        public static void Recycle(ParticleInstance p_particle)
        {
            if (p_particle == null)
            {
                return;
            }

            GameObject particleObject = p_particle.gameObject;
            // The object is deactivated before it is recycled, so the pooled instance stops
            // updating and rendering.
            particleObject.SetActive(false);
            ObjectPool.Recycle(particleObject);
        }

        public static void CreatePool(ParticleInstance p_particle, int p_initialPoolSize)
        {
            ObjectPool.CreatePool(p_particle.gameObject, p_initialPoolSize);
        }
    }
}
