/*
 * Spawns penguin hazards from pooled copies at a random spawn point on a fixed interval while the
 * module is enabled. Awake creates the pool and disables the component, so Update does nothing
 * until ActivateRandomModule enables it and zeroes the timer. Each penguin faces along its spawn
 * point's forward axis and gets a MoveCharacter distance and duration from the speed and lifetime
 * settings. Every spawned penguin is kept in a list, so PauseModule can despawn the active ones
 * and clear it. DeactivateModule only stops new spawns.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime
{
    public class PenguinHazardModule : HazardModule
    {
        public PenguinHazard Object;
        public int InitialPoolSize;

        public List<Transform> SpawnPoints;

        public float SpawnInterval;
        public float SpawnedSpeed;
        public float SpawnedLifetime;

        private float m_spawnTimer;
        private List<PenguinHazard> m_spawnedPool;

        private void Awake()
        {
            // Create object pool.
            m_spawnedPool = new List<PenguinHazard>(InitialPoolSize);

            ObjectPool.CreatePool(Object, InitialPoolSize);

            // Keeps Update from spawning before the module is activated.
            enabled = false;
        }

        private void DespawnAllPenguins()
        {
            // Entries that are already inactive, for example after their lifetime ended, are
            // skipped rather than despawned again.
            for (int i = 0; i < m_spawnedPool.Count; ++i)
            {
                // Look for spawned penguins.
                if (m_spawnedPool[i] != null && m_spawnedPool[i].isActiveAndEnabled)
                {
                    m_spawnedPool[i].Despawn(true);
                }
            }

            // Clear list.
            m_spawnedPool.Clear();
        }

        private void Update()
        {
            m_spawnTimer += Time.deltaTime;
            if (m_spawnTimer >= SpawnInterval)
            {
                SpawnRandomPenguin();
                // Carries leftover time forward: an interval of 2 and a timer of 2.3 leave 0.3. At
                // most one penguin spawns per frame, even if several intervals have passed.
                m_spawnTimer -= SpawnInterval; // Don't make it = 0f in case of overflow.
            }
        }

        private Hazard SpawnRandomPenguin()
        {
            Transform randomSpawnPoint = SpawnPoints.GetRandomItem(null);
            return SpawnPenguin(randomSpawnPoint.position, randomSpawnPoint.forward);
        }

        public PenguinHazard SpawnPenguin(Vector3 p_position, Vector3 p_direction)
        {
            // Spawn new penguin.
            PenguinHazard penguin = ObjectPool.Spawn(Object, transform, transform.InverseTransformPoint(p_position));
            m_spawnedPool.Add(penguin);

            // Set his direction.
            penguin.transform.forward = p_direction;
            penguin.Duration = SpawnedLifetime;

            // Set movement behavior.
            MoveCharacter movement = penguin.GetComponent<MoveCharacter>();
            
            movement.Direction = p_direction;
            movement.Duration = SpawnedLifetime;
            // Distance is speed times lifetime, so a speed of 4 and a lifetime of 3 make the
            // penguin cover 12 units over 3 seconds.
            movement.Distance = SpawnedSpeed * SpawnedLifetime;

            // Called last so the penguin starts with its direction and movement already set.
            penguin.Spawn();

            return penguin;
        }

        public override int ActivateRandomModule()
        {
            enabled = true;
            m_spawnTimer = 0f;

            // Always reports variation 0.
            return 0;
        }

        public override void ForceActivateModule(int p_id)
        {
            ActivateRandomModule();
        }

        public override void DeactivateModule()
        {
            enabled = false;
        }

        public override void PauseModule()
        {
            base.PauseModule();

            DespawnAllPenguins();
            enabled = false;
        }

        public override void ResumeModule()
        {
            base.ResumeModule();

            // Unlike ActivateRandomModule, this does not reset the spawn timer, so spawning
            // resumes from the time left when the module paused.
            enabled = true;
        }
    }
} // End of namespace.
