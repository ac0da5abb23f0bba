/*
 * Particle controller for special moves that adds a victim effect when the move's owner stuns
 * someone. Activation is tracked through the base class's activate and deactivate handlers, and
 * the global OnStun signal is listened to only while enabled. Stuns by other actors, or stuns
 * outside an active move, are ignored. The victim effect pool is created with one instance in
 * InitializeParticles.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves {
    public class SpecialMoveActionHitParticles : ChargeUpSpecialMoveParticles {
        public ParticleInstance VictimEffect;

        /// <summary>
        /// Mirrors whether this actor's special move is active, between the activate and deactivate
        /// signals.
        /// </summary>
        private bool m_specialMoveActive;

        protected override void OnEnable() {
            base.OnEnable();

            Signals.Gameplay.OnStun.AddListener(HandleSpecialStun);
        }

        protected override void OnDisable() {
            base.OnDisable();

            Signals.Gameplay.OnStun.RemoveListener(HandleSpecialStun);
        }

        public override void InitializeParticles() {
            base.InitializeParticles();

            ParticleSpawner.CreatePool(VictimEffect, 1);
        }

        protected override void HandleSpecialMoveActivate(CharacterActor p_specialMoveActor) {
            base.HandleSpecialMoveActivate(p_specialMoveActor);

            m_specialMoveActive = true;
        }

        protected override void HandleSpecialMoveDeactivate(CharacterActor p_specialMoveActor) {
            base.HandleSpecialMoveDeactivate(p_specialMoveActor);

            m_specialMoveActive = false;
        }

        protected void HandleSpecialStun(CharacterActor p_stunner, CharacterActor p_victim, float p_duration, StunVulnerability.Actions pStunType) {
            // OnStun is global, so every stun is filtered down to those this actor caused.
            if (p_stunner != Actor) {
                return;
            }


            if (m_specialMoveActive) {
                Vector3 pos = Vector3.zero;
                Transform parent = null;
                // Resolves the configured spawn point on the victim's model; the effect is placed
                // at the resolved parent's position and rotation.
                ParticleInstanceUtilities.GetSpawnLocation(VictimEffect.SpawnLocation, p_victim.ModelInfo, ref parent, out pos);

                var fx = ParticleSpawner.Spawn(VictimEffect, parent.position, parent.rotation);
                fx.Play();
            }
            
        }

    }
}
