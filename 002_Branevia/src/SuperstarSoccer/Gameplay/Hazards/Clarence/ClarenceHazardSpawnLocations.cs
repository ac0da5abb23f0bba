/*
 * Describes four corner spawn points, each with its own gate, and turns a chosen formation into
 * lists of spawn data for bumpers, turrets or buttons. Initialize must run before any Get call; it
 * spawns one gate from the pool at each corner and caches a spawn data object per corner.
 * Formations are inspector lists that state which element each corner holds. The random Get
 * methods pick an index, fill the lists through the index overloads and return the index, so the
 * same layout can be rebuilt later. Every formation shares the same four data objects, and so the
 * same gates.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    /// <summary>
    /// Pairs a corner's position with its gate.
    /// </summary>
    public class ClarenceHazardSpawnData
    {
        public ClarenceHazardSpawnData(Transform p_transform, ClarenceHazardGate p_gate)
        {
            // Vector3 is a struct, so this keeps the position at construction time, and later
            // moves of the transform are not seen.
            position = p_transform.position;
            gate = p_gate;
        }

        public Vector3 position { get; set; }
        public ClarenceHazardGate gate { get; set; }
    }

    public class ClarenceHazardSpawnLocations : MonoBehaviour
    {
        public enum ClarenceHazardElement
        {
            /// <summary>
            /// Marks a corner that stays unused in a formation.
            /// </summary>
            Empty,
            Turret,
            Button,
            Bumper
        }

        [System.Serializable]
        private struct ClarenceHazardFormation
        {
            public ClarenceHazardElement TopLeft;
            public ClarenceHazardElement BotLeft;
            public ClarenceHazardElement TopRight;
            public ClarenceHazardElement BotRight;
        }

        [SerializeField]
        private Transform m_topLeft;
        [SerializeField]
        private Transform m_botLeft;
        [SerializeField]
        private Transform m_topRight;
        [SerializeField]
        private Transform m_botRight;

        [SerializeField]
        private List<ClarenceHazardFormation> m_bumperFormations;
        [SerializeField]
        private List<ClarenceHazardFormation> m_turretFormations;

        private ClarenceHazardSpawnData m_topLeftData;
        private ClarenceHazardSpawnData m_botLeftData;
        private ClarenceHazardSpawnData m_topRightData;
        private ClarenceHazardSpawnData m_botRightData;


        public void Initialize(ClarenceHazardController p_controller)
        {
            // Instantiate Gates
            Quaternion rot = p_controller.GatePrefab.transform.rotation;
            // Each gate sits at the origin of its corner transform with the prefab's own rotation.
            ClarenceHazardGate topLeftGate = ObjectPool.Spawn(p_controller.GatePrefab, m_topLeft, Vector3.zero, rot);
            ClarenceHazardGate botLeftGate = ObjectPool.Spawn(p_controller.GatePrefab, m_botLeft, Vector3.zero, rot);
            ClarenceHazardGate topRightGate = ObjectPool.Spawn(p_controller.GatePrefab, m_topRight, Vector3.zero, rot);
            ClarenceHazardGate botRightGate = ObjectPool.Spawn(p_controller.GatePrefab, m_botRight, Vector3.zero, rot);

            // Activated explicitly after spawning from the pool.
            topLeftGate.gameObject.SetActive(true);
            botLeftGate.gameObject.SetActive(true);
            topRightGate.gameObject.SetActive(true);
            botRightGate.gameObject.SetActive(true);

            m_topLeftData = new ClarenceHazardSpawnData(m_topLeft, topLeftGate);
            m_botLeftData = new ClarenceHazardSpawnData(m_botLeft, botLeftGate);
            m_topRightData = new ClarenceHazardSpawnData(m_topRight, topRightGate);
            m_botRightData = new ClarenceHazardSpawnData(m_botRight, botRightGate);
        }

        public int GetBumperSpawnLocations(List<ClarenceHazardSpawnData> p_bumpers)
        {
            // Random.Range with int bounds excludes the maximum, so the id runs from 0 to Count -
            // 1, and the list needs at least one formation.
            int id = Random.Range(0, m_bumperFormations.Count);
            GetBumperSpawnLocations(p_bumpers, id);
            return id;
        }

        public void GetBumperSpawnLocations(List<ClarenceHazardSpawnData> p_bumpers, int p_id)
        {
            // An id outside the list throws.
            ClarenceHazardFormation f = m_bumperFormations[p_id];
            PopulateListWith(f, ClarenceHazardElement.Bumper, p_bumpers);
        }

        public int GetTurretSpawnLocations(List<ClarenceHazardSpawnData> p_turrets, List<ClarenceHazardSpawnData> p_buttons)
        {
            int id = Random.Range(0, m_turretFormations.Count);
            GetTurretSpawnLocations(p_turrets, p_buttons, id);
            return id;
        }

        public void GetTurretSpawnLocations(List<ClarenceHazardSpawnData> p_turrets, List<ClarenceHazardSpawnData> p_buttons, int p_id)
        {
            ClarenceHazardFormation f = m_turretFormations[p_id];
            // Turret corners go to p_turrets and Button corners to p_buttons; Empty and Bumper
            // corners are ignored.
            PopulateListWith(f, ClarenceHazardElement.Turret, p_turrets);
            PopulateListWith(f, ClarenceHazardElement.Button, p_buttons);
        }

        /// <summary>
        /// Appends without clearing, in the order top left, bottom left, top right, bottom right. A
        /// formation with Bumper at TopLeft and BotRight and Empty elsewhere adds the top left
        /// data, then the bottom right data.
        /// </summary>
        private void PopulateListWith(ClarenceHazardFormation f, ClarenceHazardElement p_element, List<ClarenceHazardSpawnData> p_list)
        {
            if (f.TopLeft == p_element)
                p_list.Add(m_topLeftData);
            if (f.BotLeft == p_element)
                p_list.Add(m_botLeftData);
            if (f.TopRight == p_element)
                p_list.Add(m_topRightData);
            if (f.BotRight == p_element)
                p_list.Add(m_botRightData);
        }
    }
} // End of namespace.
