/*
 * A pooled projectile that flies straight along its forward axis at the balance speed. It expires
 * after passing its maximum distance or on touching a character of its target side. A hit is
 * reported through OnActorHit only when the target side is a local team, and every expiry is
 * reported through OnProjectileExpired with the network flag it was given. Despawning clears both
 * signals and stops the particle. It waits for the particle to finish before signalling despawn,
 * deactivating and returning to the pool.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class GumProjectileHazard : Hazard
    {
        [Serializable]
        public class ProjectileBalanceData
        {
            public ParticleInstance EffectParticle;

            public float Speed = 7;
            public float MaxDistance = 10;

            public float SlowDuration = 1f;

            [Affix( " (%)", false )]
            public float SlowPotency = 1f;
        }

        public Signal<CharacterActor> OnActorHit = new Signal<CharacterActor>();
        public Signal<GumProjectileHazard, bool> OnProjectileExpired = new Signal<GumProjectileHazard, bool>();

        [NonSerialized]
        public FieldSide TargetFieldSide;

        private ParticleInstance m_particleInstance;

        private ProjectileBalanceData m_balanceData = new ProjectileBalanceData();

        /// <summary>
        /// Distance travelled since the last spawn, reset by ResetProjectile.
        /// </summary>
        private float m_distance;

        public override void Spawn()
        {
            base.Spawn();

            // Reset before activation, so a reused projectile starts its range from zero.
            ResetProjectile();
            gameObject.SetActive(true);

            m_particleInstance.Play();
        }

        public override void Despawn(bool p_sendNetworkEvent = true)
        {
            OnActorHit.Clear();

            // Dispatched before the running check, so expiry listeners hear of every call before
            // they are removed.
            OnProjectileExpired.Dispatch(this, p_sendNetworkEvent);
            OnProjectileExpired.Clear();

            if (!IsRunning)
                return;

            base.Despawn(true);

            // The object is recycled in OnParticleFinished once the stopped particle has ended.
            m_particleInstance.AddDespawnListener( OnParticleFinished );
            m_particleInstance.Stop();
        }

        public void LoadProjectileBalance(ProjectileBalanceData p_data)
        {
            m_balanceData.Speed = p_data.Speed;
            m_balanceData.MaxDistance = p_data.MaxDistance;
            m_balanceData.SlowPotency = p_data.SlowPotency;
            m_balanceData.SlowDuration = p_data.SlowDuration;
        }

        private void Awake()
        {
            m_particleInstance = GetComponent<ParticleInstance>();
        }

        private void Update()
        {
            if (!IsRunning)
                return;

            // Checked before moving: with speed 7 and max distance 10, it flies for about 1.43
            // seconds and despawns on the first frame after passing 10.
            if (m_distance > m_balanceData.MaxDistance)
            {
                Despawn(true);
                return;
            }

            m_distance += m_balanceData.Speed * Time.deltaTime;
            transform.position += transform.forward * m_balanceData.Speed * Time.deltaTime;
        }

        private void OnParticleFinished()
        {
            _onDespawn.Dispatch();
            gameObject.SetActive(false);

            ObjectPool.Recycle(this);
        }

        private void ResetProjectile()
        {
            m_distance = 0f;
        }
        
        private void OnTriggerEnter(Collider p_other)
        {
            GameObject gameObject = p_other.gameObject;
            CharacterActor actor = gameObject.GetComponentInParent<CharacterActor>();

            if (actor == null || actor.Team != TargetFieldSide)
                return;

            // Only the side whose team is local reports the hit, but the projectile despawns
            // either way.
            if (MatchController.TeamIsLocal(TargetFieldSide))
            {
                OnActorHit.Dispatch(actor);
            }

            Despawn(true);
        }
    }

} // End of namespace.
