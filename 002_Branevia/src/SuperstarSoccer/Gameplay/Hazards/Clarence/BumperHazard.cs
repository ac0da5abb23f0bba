/*
 * A pooled bumper hazard that rises through its animator when spawned and pushes players through a
 * PushTrigger on a child object. LoadBumperBalance copies the balance values onto that trigger.
 * Each push start plays a fire animation and a pooled particle at the contact point. Despawning
 * lowers the bumper and waits each frame until the animator reports it hidden. Then it raises the
 * despawn signal, deactivates the object and returns it to the pool.
 */
using System;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Gameplay.Hazards.AdventureTime;
using Branevia.SuperstarSoccer.Gameplay.Movement;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class BumperHazard : Hazard
    {
        public Transform BumperParent;
        public ParticleInstance BumpParticle;

        private PushTrigger m_pushTrigger;

        /// <summary>
        /// Tunable push settings that LoadBumperBalance copies onto the PushTrigger.
        /// </summary>
        [Serializable]
        public class BumperBalanceData
        {
            public LayerMask AffectedLayers;
            public float Speed = 10;
            public float Distance = 2;
            public float CharacterSpeedToCanMove = 3.5f;
        }

        private Animator m_animator;

        /// <summary>
        /// Hashed once and shared by all bumpers, so animator calls avoid string lookups.
        /// </summary>
        private static int m_activatedBoolHash = Animator.StringToHash("Up");
        private static int m_hiddenBoolHash = Animator.StringToHash("Hidden");
        private static int m_fireTriggerHash = Animator.StringToHash("Fire");


        public override void Spawn()
        {
            base.Spawn();
            gameObject.SetActive(true);

            m_animator.SetBool(m_activatedBoolHash, true);
        }

        public override void Despawn(bool p_sendNetworkEvent = true)
        {
            // If this bumper is already despawning, return.
            if (!IsRunning)
                return;

            // Passes the caller's choice on, so the network event is only sent when asked for.
            base.Despawn(p_sendNetworkEvent);

            // Started after the base despawn; the object stays active until the lowering animation
            // finishes.
            StartCoroutine(OnDespawnCR());
        }

        public void LoadBumperBalance(BumperBalanceData p_data)
        {
            // Needs Awake to have run first, because m_pushTrigger is set there.
            m_pushTrigger.Speed = p_data.Speed;
            m_pushTrigger.Distance = p_data.Distance;
            m_pushTrigger.DefaultCharacterSpeedToCanMove = p_data.CharacterSpeedToCanMove;
            m_pushTrigger.AffectedLayers = p_data.AffectedLayers;
        }

        private void Awake()
        {
            m_animator = GetComponent<Animator>();

            // When no BumperParent is assigned, the first PushTrigger on this object or its
            // children becomes both the parent and the trigger.
            if (BumperParent == null)
            {
                PushTrigger childTrigger = GetComponentInChildren<PushTrigger>();
                if (childTrigger != null)
                {
                    BumperParent = childTrigger.transform;
                    m_pushTrigger = childTrigger;
                }

                if (BumperParent == null)
                {
                    Debug.LogError( "[BumperHazard::Awake] Could not find PushTrigger transform." );
                    // Removes only this component, not the game object.
                    Destroy( this );
                    return;
                }
            }

            // A new PushTrigger is added when no existing one was found, and its settings come from
            // LoadBumperBalance.
            if (m_pushTrigger == null)
                m_pushTrigger = BumperParent.gameObject.AddComponent<PushTrigger>();
            // OnPlayerPushed runs at the start of every push from this trigger.
            m_pushTrigger.OnPushStart.AddListener( OnPlayerPushed );

            if (BumpParticle != null)
            {
                // Pools the bump particle with a size of 4.
                ObjectPool.CreatePool(BumpParticle, 4);
            }
        }

        private void OnPlayerPushed(Vector3 p_position, Vector3 p_direction)
        {
            if (BumpParticle != null)
            {
                // The fire animation is only triggered when a bump particle is assigned.
                m_animator.SetTrigger(m_fireTriggerHash);

                // LookRotation makes the particle face the push direction.
                ParticleSpawner.Spawn(BumpParticle, p_position, Quaternion.LookRotation(p_direction)).Play();
            }
        }

        private System.Collections.IEnumerator OnDespawnCR()
        {
            m_animator.SetBool(m_activatedBoolHash, false);

            // The Hidden bool is checked once per frame, and the coroutine continues only after
            // the animator sets it.
            while (!m_animator.GetBool(m_hiddenBoolHash))
                yield return null;

            // Dispatched before deactivation, so listeners such as the gate closing in
            // BumperHazardModule run while the bumper is still active.
            _onDespawn.Dispatch();
            gameObject.SetActive(false);

            // Recycled last, so the pool cannot hand this bumper out while it is still lowering.
            ObjectPool.Recycle(this);
        }
    }
} // End of namespace.
