/*
 * A pooled hazard. When spawned, it shows its mesh and particles, enables its collider, configures
 * the stun trigger and starts a movement mechanic; it then despawns itself after Duration seconds.
 * Despawn dispatches signals, stops everything, deactivates the object and returns it to the
 * object pool.
 */
using Branevia.SuperstarSoccer.Balance;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime
{
    public class PenguinHazard : Hazard
    {
        public float Duration;
        [Header("Hazard Elements")]
        public GameObject Mesh;
        public Collider HazardCollider;
        public ParticleSystem Particle;
        [Header("Hazard Components")]
        public StunVulnerability.Actions StunActionType;
        public StunVulnerability.VictimStates VulnerabilityState;

        private float m_timer;
        private MoveCharacter m_moveMechanic;
        private StunTrigger m_stunTrigger;

        public override void Spawn()
        {
            gameObject.SetActive(true);

            OnSpawn();
            Signals.Gameplay.OnHazardSpawn.Dispatch(this);
        }

        public override void Despawn(bool p_sendNetworkEvent = true)
        {
            // The despawn signal goes out before teardown, while the hazard is still active.
            Signals.Gameplay.OnHazardDespawn.Dispatch(this, p_sendNetworkEvent);

            OnDespawn();
            _onDespawn.Dispatch();
            gameObject.SetActive(false);

            ObjectPool.Recycle(gameObject);
        }

        private void Awake()
        {
            // Vulnerability data is resolved once per instance, so every pooled reuse keeps the
            // same state.
            VulnerabilityData = SuperstarSoccerBalance.GetVulnerabilityDataProvider(VulnerabilityState);
        }

        private void Update()
        {
            // Counts from the reset in OnSpawn. Update only runs while the object is active, so
            // the timer does not advance between uses.
            m_timer += Time.deltaTime;

            if (m_timer >= Duration)
            {
                Despawn();
            }
        }

        private void OnSpawn()
        {
            m_timer = 0f;
            Particle.Play();
            Mesh.SetActive(true);
            HazardCollider.enabled = true;

            // Components are fetched lazily on the first spawn and reused across pool cycles.
            if (m_stunTrigger == null)
            {
                m_stunTrigger = GetComponent<StunTrigger>();

            }
            m_stunTrigger.StunActionType = StunActionType;

            if (m_moveMechanic == null)
            {
                m_moveMechanic = GetComponent<MoveCharacter>();
            }
            m_moveMechanic.Execute();
        }

        private void OnDespawn()
        {
            Particle.Stop();
            Mesh.SetActive(false);
            HazardCollider.enabled = false;
            // Relies on OnSpawn having run first, since m_moveMechanic is only fetched there.
            m_moveMechanic.Finish();
        }
    }
}
