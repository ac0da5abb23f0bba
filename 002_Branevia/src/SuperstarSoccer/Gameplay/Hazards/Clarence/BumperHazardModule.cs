/*
 * Places bumpers at the corners picked by a bumper formation of the Clarence spawn locations and
 * ties each bumper to the gate at its corner. Activation clears the reused location list and fills
 * it with a random or given formation. For each location it spawns a bumper, loads the shared
 * balance and opens the gate. The bumper's Spawn runs once the gate reports open, and the gate
 * closes when the bumper despawns. Initialize must receive a ClarenceHazardController before
 * activation, and Awake must run first to create the pool and the shared parent.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class BumperHazardModule : HazardModule
    {
        public BumperHazard Bumper;
        private Transform m_hazardParent;

        private List<BumperHazard> m_bumperList = new List<BumperHazard>(4);

        [Header("Balance")]
        public BumperHazard.BumperBalanceData BumperBalance;

        private List<ClarenceHazardSpawnData> m_locations = new List<ClarenceHazardSpawnData>(4);
        private ClarenceHazardSpawnLocations m_spawnLocations;

        public override void Initialize(HazardController p_controller)
        {
            // Any other controller type makes the cast null, and the next line then throws.
            ClarenceHazardController controller = p_controller as ClarenceHazardController;
            m_spawnLocations = controller.SpawnLocations;
        }

        public override void ForceActivateModule(int p_id)
        {
            m_locations.Clear();
            // p_id picks a formation by index, such as an id returned earlier by
            // ActivateRandomModule.
            m_spawnLocations.GetBumperSpawnLocations(m_locations, p_id);
            SpawnBumpers();
        }

        public override int ActivateRandomModule()
        {
            m_locations.Clear();
            int id = m_spawnLocations.GetBumperSpawnLocations(m_locations);
            SpawnBumpers();
            return id;
        }

        private void SpawnBumpers()
        {
            m_bumperList.Clear();
            for (int i = 0; i < m_locations.Count; ++i)
            {
                // Spawn object to that location
                BumperHazard bumper = ObjectPool.Spawn(Bumper, m_hazardParent, m_hazardParent.InverseTransformPoint(m_locations[i].position));
                ClarenceHazardGate gate = m_locations[i].gate;

                // Load balance
                bumper.LoadBumperBalance(BumperBalance);

                // Listen to the the parent despawn event.
                bumper.AddDespawnListener(gate.CloseGate);

                // Listen to the gate open event.
                gate.AddOpenListener(bumper.Spawn);

                // Opened after both listeners are added, so the open event cannot be missed.
                gate.OpenGate();

                m_bumperList.Add(bumper);
            }
        }

        public override void DeactivateModule()
        {
            for (int i = 0; i < m_bumperList.Count; ++i)
            {
                // Bumpers that are already despawning return early from Despawn, so a second call
                // does not restart their despawn.
                m_bumperList[i].Despawn(true);
            }
        }

        private void Awake()
        {
            // Create Object pool
            ObjectPool.CreatePool(Bumper, 4);

            // Create a transform controller for all bumpers.
            m_hazardParent = new GameObject("ScaleParent").transform;
            // Passing true keeps the new object's world position while it is parented.
            m_hazardParent.transform.SetParent(transform, true);
        }
    }
} // End of namespace.
