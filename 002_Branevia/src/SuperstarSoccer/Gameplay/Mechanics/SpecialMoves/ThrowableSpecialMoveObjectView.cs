/*
 * Flies a pooled projectile along an arc from a charging object's spawn pivot to this object's
 * position, driven by that object's charge percentage, then plays a splash particle on arrival.
 * Update starts a throw the first frame the charge is above zero, and each later frame places the
 * projectile by charge until the charge reaches 1, when it spawns the splash and recycles the
 * projectile. OnDisable recycles a projectile still in flight, clears both flags so the next
 * enable can throw again, and stops the splash.
 */
using UnityEngine;

using ObjectPool = Branevia.SuperstarSoccer.Utilities.ObjectPool;

using ParticleInstance = Branevia.SuperstarSoccer.Environment.Particles.ParticleInstance;
using ParticleSpawner = Branevia.SuperstarSoccer.Environment.Particles.ParticleSpawner;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class ThrowableSpecialMoveObjectView : MonoBehaviour
    {
        // Public
        public AnimationCurve ThrowCurve;
        /// <summary>
        /// Scales the ThrowCurve output into world height: a curve value of 0.5 at the default 1.5
        /// lifts the projectile 0.75 above the straight line.
        /// </summary>
        public float ThrowHeight = 1.5f;
        public ChargingSpecialMoveObject ChargingObject;
        public GameObject ProjectileObject;
        public ParticleInstance SplashParticle;

        // Private
        private bool m_running; //Responsable for start and finish the script
        private bool m_hasSplashed; //Responsable for thrown mehod
        private ParticleInstance m_particle;
        private GameObject m_projectile;
        private Vector3 m_startPosition;
        private Vector3 m_endPosition;

        #region Unity Methods

        private void OnDisable()
        {
            // After the splash the projectile has already been recycled, so it is recycled here
            // only while still in flight.
            if (m_running && !m_hasSplashed && m_projectile != null)
            {
                m_projectile.SetActive(false);
                ObjectPool.Recycle(m_projectile);
            }
            m_running = false;
            m_hasSplashed = false;
            if (m_particle != null)
                m_particle.Stop();
        }

        private void Update()
        {
            // m_running stays true after the splash until OnDisable, so each enable produces at
            // most one throw.
            if (ChargingObject.ChargePercentage > 0 && !m_running)
            {
                m_running = true;
                m_projectile = ObjectPool.Spawn(ProjectileObject);
                m_projectile.SetActive(true);
                m_startPosition = ChargingObject.SpawnPivot;
                // Both end points are captured once at launch, so later movement of this object or
                // the pivot does not bend the arc.
                m_endPosition = transform.position;
            }

            if (m_running && !m_hasSplashed)
            {
                float height = ThrowCurve.Evaluate(ChargingObject.ChargePercentage);
                // Example: start (0,2,0), end (4,0,0) and charge 0.5 give (2,1,0) before the curve
                // height is added.
                Vector3 newPosition = Vector3.Lerp(m_startPosition, m_endPosition, ChargingObject.ChargePercentage);
                newPosition.y += height * ThrowHeight;
                m_projectile.transform.position = newPosition;

                // Splash, particle and recycle happen once, because m_hasSplashed stops this block
                // from running again.
                if (ChargingObject.ChargePercentage >= 1)
                {
                    m_particle = ParticleSpawner.Spawn(SplashParticle, this.transform.position);
                    m_particle.Play();
                    m_projectile.SetActive(false);
                    ObjectPool.Recycle(m_projectile);
                    m_hasSplashed = true;
                }
            }
        }

        #endregion
    }
}
