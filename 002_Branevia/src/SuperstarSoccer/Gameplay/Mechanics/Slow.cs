/*
 * Slows the actor for a set time: execute starts a coroutine that optionally spawns and plays a
 * particle at a location resolved from the model, applies SpeedMultiplier to the actor every frame
 * until Duration runs out, then stops the particle and finishes the mechanic.
 */
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    public class Slow : BaseMechanic
    {
        public bool IsSlowed { get; private set; }
        public float Duration { get; set; }
        public float SpeedMultiplier { get; set; }
        public ParticleInstance EffectParticle { get; set; }

        protected override void CustomExecute()
        {
            StartCoroutine(ExecuteRoutine());
        }

        private System.Collections.IEnumerator ExecuteRoutine()
        {
            IsSlowed = true;

            Transform spawnTransform = null;
            ParticleInstance particle = null;
            if (EffectParticle != null)
            {
                Vector3 ignored;
                ParticleInstanceUtilities.GetSpawnLocation(EffectParticle.SpawnLocation, Actor.ModelInfo, ref spawnTransform, out ignored);
                particle = ParticleSpawner.Spawn<ParticleInstance>(EffectParticle, spawnTransform);
                particle.Play();
            }
            
            // Duration is consumed in place, so it must be set again before each execute; a value
            // of zero or less skips the slow and finishes at once.
            while (Duration > 0)
            {
                Duration -= Time.deltaTime;
                Actor.AddSpeedMultiplier(SpeedMultiplier);
                yield return null;
            }
            
            if (particle != null)
            {
                particle.Stop();
            }
            
            Finish();
        }

        protected override void CustomFinish()
        {
            IsSlowed = false; 
        }
    }
}
