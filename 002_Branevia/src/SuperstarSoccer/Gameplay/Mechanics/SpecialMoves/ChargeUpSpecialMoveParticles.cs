/*
 * Adds charge-up handling to the special-move particles: after the base setup it picks the
 * charge-up instances out of the main particle list, configures each with the move's hit charge
 * time and starting charge, and keeps them in its own list, which it fires when the special move
 * activates.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class ChargeUpSpecialMoveParticles : SpecialMoveParticles
    {
        #region UI Members

        public Material[] TargetEffects;

        #endregion
        
        private List<ChargeUpParticleInstance> m_chargeParticleInstances;

        protected override void SetupParticles()
        {
            base.SetupParticles();
            if (m_chargeParticleInstances == null)
            {
                m_chargeParticleInstances = new List<ChargeUpParticleInstance>();
            }
            // x counts only charge-up instances, so they fill consecutive slots from 0 whatever
            // their index in the main list.
            int x = 0;
            for (int i = 0; i < _mainParticleInstances.Count; i++)
            {
                if (_mainParticleInstances[i] is ChargeUpParticleInstance)
                {
                    ChargeUpParticleInstance particle = _mainParticleInstances[i] as ChargeUpParticleInstance;
                    particle.SetupChargeUp(_specialMove.HitChargeTime, _specialMove.StartsChargedUp);
                    AddChargeParticleInstance(particle, x++);
                }
            }
        }

        protected override void ClearParticles()
        {
            base.ClearParticles();
            // Entries are nulled rather than removed, so the list keeps its size and the next
            // setup overwrites the slots in place.
            for (int i = 0; i < m_chargeParticleInstances.Count; i++)
            {
                m_chargeParticleInstances[i] = null;
            }
        }

        private void AddChargeParticleInstance(ChargeUpParticleInstance p_particle, int p_index)
        {
            // Appends when the slot is past the end and overwrites otherwise; e.g. with three
            // slots, index 3 appends and index 1 replaces.
            if (m_chargeParticleInstances.Count <= p_index)
            {
                m_chargeParticleInstances.Add(p_particle);
            }
            else
            {
                m_chargeParticleInstances[p_index] = p_particle;
            }
        }

        private void FireChargeParticles()
        {
            for (int i = 0; i < m_chargeParticleInstances.Count; i++)
            {
                m_chargeParticleInstances[i].Fire();
            }
        }

        protected override void HandleSpecialMoveActivate(CharacterActor p_specialMoveActor)
        {
            base.HandleSpecialMoveActivate(p_specialMoveActor);
            FireChargeParticles();
        }
    }
}
