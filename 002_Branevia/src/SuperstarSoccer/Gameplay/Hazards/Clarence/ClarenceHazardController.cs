/*
 * Hazard controller for the Clarence arena. It owns the gate prefab and the spawn locations, and
 * its static entry points act on the single registered instance. Awake registers the instance and
 * pools the gates, then lets the spawn locations place a gate at each corner, so the pool must
 * exist first. The button, turret and projectile entry points pass their call on to the latest
 * activated module only when it is a TurretAndButtonHazardModule, and do nothing otherwise.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class ClarenceHazardController : HazardController
    {
        /// <summary>
        /// Set in Awake; the controller that woke most recently wins.
        /// </summary>
        private static ClarenceHazardController m_instance;

        public ClarenceHazardGate GatePrefab;

        public ClarenceHazardSpawnLocations SpawnLocations;

        public static void ForceStartClarenceHazard(int p_hazardId, int p_variationId)
        {
            // Every static Force method does nothing while no controller has woken.
            if (m_instance != null)
                m_instance.ActivateHazard(p_hazardId, p_variationId);
        }

        public static void ForceEndClarenceHazard()
        {
            if (m_instance != null)
                m_instance.DeactivateHazard();
        }

        public static void ForceButtonPress(int p_buttonId, FieldSide p_side)
        {
            if (m_instance != null)
                m_instance.PressButton(p_buttonId, p_side);
        }

        public static void ForceTurretAllegiance(int p_turretId, FieldSide p_side)
        {
            if (m_instance != null)
                m_instance.ChangeTurretAllegiance(p_turretId, p_side);
        }

        public static void ForceProjectileEffect(CharacterActor p_actor)
        {
            if (m_instance != null)
                m_instance.ApplyProjectileEffect(p_actor);
        }

        protected override void Awake()
        {
            base.Awake();

            m_instance = this;

            // Four gates, one for each corner spawn location.
            ObjectPool.CreatePool( GatePrefab, 4 );

            SpawnLocations.Initialize(this);
        }

        private void PressButton(int p_buttonId, FieldSide p_side)
        {
            // Calls that arrive while no module or another module type is active are dropped.
            if (_latestModule == null || !(_latestModule is TurretAndButtonHazardModule))
                return;

            (_latestModule as TurretAndButtonHazardModule).ForcePressButton(p_buttonId, p_side);
        }

        private void ChangeTurretAllegiance(int p_turretId, FieldSide p_side)
        {
            if (_latestModule == null || !(_latestModule is TurretAndButtonHazardModule))
                return;

            (_latestModule as TurretAndButtonHazardModule).ForceTurretAllegiance(p_turretId, p_side);
        }

        private void ApplyProjectileEffect(CharacterActor p_actor)
        {
            if (_latestModule == null || !(_latestModule is TurretAndButtonHazardModule))
                return;

            (_latestModule as TurretAndButtonHazardModule).ForceProjectileEffect(p_actor);
        }
    }
} // End of namespace.
