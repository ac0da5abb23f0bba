/*
 * Drives the visual of a charging object: once charging starts it spawns one pooled particle,
 * plays its animator stretched over the charge time and returns it to normal speed when the active
 * phase begins; disabling stops the particle.
 */
using Branevia.SuperstarSoccer.Environment.Particles;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class ChargingSpecialMoveObjectView : MonoBehaviour
    {
        public ChargingSpecialMoveObject ChargingObject;
        public ParticleInstance Particle;

        private bool m_running;

        private ParticleInstance m_particle;
        private Animator m_particleAnimator;
        
        void Start()
        {
            ParticleSpawner.CreatePool(Particle, 3);
        }

        void OnDisable()
        {
            // Clearing the flag lets the next enable spawn a new particle.
            m_running = false;
            if (m_particle != null)
            {
                m_particle.Stop();
            }
        }

        void Update()
        {
            if (ChargingObject.ChargePercentage > 0 && !m_running)
            {
                m_running = true;
                m_particle = ParticleSpawner.Spawn<ParticleInstance>(Particle, transform.position);
                m_particleAnimator = m_particle.GetComponent<Animator>();
                // Speed 1 / ChargeTime stretches a one-second animation over the charge; e.g.
                // ChargeTime 2 gives speed 0.5.
                m_particleAnimator.speed = 1.0f / ChargingObject.ChargeTime;
                m_particle.Play();
            }
            if (ChargingObject.ActivePercentage > 0)
            {
                m_particleAnimator.speed = 1.0f;
            }
        }
    }
}
