/*
 * Gives static access to penguin hazard spawning through the one registered controller, using its
 * first available module as the penguin module. ForceSpawnPenguinHazard returns null when no
 * controller is registered.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime
{
    public class AdventureTimeHazardController : HazardController
    {
        private static AdventureTimeHazardController m_instance;
        private PenguinHazardModule m_penguinModule;

        public static PenguinHazard ForceSpawnPenguinHazard(Vector3 p_position, Vector3 p_direction)
        {
            if (m_instance != null)
            {
                return m_instance.SpawnPenguinHazard(p_position, p_direction);
            }

            return null;
        }

        protected override void Awake()
        {
            base.Awake();
            m_instance = this;
            // Relies on the first entry of AvailableModules being a PenguinHazardModule; any other
            // type gives null here.
            m_penguinModule = AvailableModules[0] as PenguinHazardModule;
        }

        private void OnDestroy()
        {
            // Only clears the static reference when it still points at this instance.
            if (m_instance == this)
                m_instance = null;
        }

        private PenguinHazard SpawnPenguinHazard(Vector3 p_position, Vector3 p_direction)
        {
            return m_penguinModule.SpawnPenguin(p_position, p_direction);
        }
    }
}
