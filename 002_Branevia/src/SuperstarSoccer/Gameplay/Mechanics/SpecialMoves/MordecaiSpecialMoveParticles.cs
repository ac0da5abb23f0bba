/*
 * Extends the charge-up special-move particles with a lightning line: initialization pools one
 * line-renderer effect, and each special-move action on a victim spawns it between a point on the
 * attacker's model and a point on the victim's model.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class MordecaiSpecialMoveParticles : ChargeUpSpecialMoveParticles
    {
        #region UI Members

        [Header("Mordecai")]
        public LineRendererParticleInstance LightningEffect;
        
        #endregion

        public override void InitializeParticles()
        {
            base.InitializeParticles();
            // pooling the lightning effect
            ParticleSpawner.CreatePool(LightningEffect, 1);
        }
        protected override void HandleSpecialMoveAction(CharacterActor p_specialMoveActor, Component p_victim)
        {
            base.HandleSpecialMoveAction(p_specialMoveActor, p_victim);
            // The victim component is cast to CharacterActor so its model info can supply the
            // line's end point.
            CharacterActor p_victimActor = p_victim as CharacterActor;
            Vector3 ignored;
            Transform firstTransform = null;
            ParticleInstanceUtilities.GetSpawnLocation(LightningEffect.SpawnLocation, p_specialMoveActor.ModelInfo, ref firstTransform, out ignored);
            Transform secondTransform = null;
            ParticleInstanceUtilities.GetSpawnLocation(LightningEffect.TargetLocation, p_victimActor.ModelInfo, ref secondTransform, out ignored);

            // Spawned under this object's transform, then given the two resolved transforms as end
            // points before playing.
            LineRendererParticleInstance lineRenderer = ParticleSpawner.Spawn<LineRendererParticleInstance>(LightningEffect, transform);
            lineRenderer.SetupLineRenderer(firstTransform, secondTransform);
            lineRenderer.Play();

        }
    }
}
