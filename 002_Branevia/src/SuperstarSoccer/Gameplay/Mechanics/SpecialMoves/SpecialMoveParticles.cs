/*
 * Plays particle effects on a character while its special move runs. Each prefab listed in the
 * Inspector gets a pool of one at Start. Special-move signals are filtered to this component's
 * Actor. Activation spawns each prefab at its spawn point on the character model, links material
 * animators to renderers found by name, refreshes the move's stun triggers and plays the
 * particles; deactivation stops them and drops the references. Subclasses can override the hooks
 * and the setup and clear steps.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Environment.Particles;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Utilities;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    [RequireComponent(typeof(SpecialMove))]
    public class SpecialMoveParticles : ActorComponent<CharacterActor>
    {
        /// <summary>
        /// Index i here matches index i in _mainParticleInstances.
        /// </summary>
        public List<ParticleInstance> ParticlePrefabs;

        #region Internal Variables

        /// <summary>
        /// Instances spawned for the current activation, padded to ParticlePrefabs.Count; entries
        /// are null between activations.
        /// </summary>
        protected List<ParticleInstance> _mainParticleInstances;

        protected SpecialMove _specialMove;

        #endregion

        #region Unity Callbacks

        void Start()
        {
            _specialMove = GetComponent<SpecialMove>();

            InitializeParticles();
        }

        protected virtual void OnEnable()
        {
            Signals.Gameplay.OnSpecialMoveActivate.AddListener(CheckSpecialMoveActivate);
            Signals.Gameplay.OnSpecialMoveDeactivate.AddListener(CheckSpecialMoveDeactivate);
            Signals.Gameplay.OnSpecialMoveAction.AddListener(CheckSpecialMoveAction);
        }

        protected virtual void OnDisable()
        {
            Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(CheckSpecialMoveActivate);
            Signals.Gameplay.OnSpecialMoveDeactivate.RemoveListener(CheckSpecialMoveDeactivate);
            Signals.Gameplay.OnSpecialMoveAction.RemoveListener(CheckSpecialMoveAction);
        }
        #endregion

        #region Abstract Implementation

        public virtual void InitializeParticles()
        {
            // One pooled instance per prefab, matching the single spawn per prefab in
            // SetupParticles.
            for (int i = 0; i < ParticlePrefabs.Count; i++)
            {
                ParticleSpawner.CreatePool(ParticlePrefabs[i], 1);
            }
        }
        #endregion

        #region Listeners

        /// <summary>
        /// The signals are global, so each check compares the signalled actor with this component's
        /// own Actor.
        /// </summary>
        void CheckSpecialMoveActivate(CharacterActor p_specialMoveActor)
        {
            if (p_specialMoveActor == Actor)
            {
                HandleSpecialMoveActivate(p_specialMoveActor);
            }
        }

        void CheckSpecialMoveDeactivate(CharacterActor p_specialMoveActor)
        {
            if (p_specialMoveActor == Actor)
            {
                HandleSpecialMoveDeactivate(p_specialMoveActor);
            }
        }

        void CheckSpecialMoveAction(CharacterActor p_specialMoveActor, Component p_victim)
        {
            if (p_specialMoveActor == Actor)
            {
                HandleSpecialMoveAction(p_specialMoveActor, p_victim);
            }
        }

        /// <summary>
        /// Order: spawn and link the particles, refresh the move's stun triggers, then play every
        /// instance.
        /// </summary>
        protected virtual void HandleSpecialMoveActivate(CharacterActor p_specialMoveActor)
        {
            SetupParticles();

            _specialMove.UpdateStunTriggers();

            PlayMainParticles();
        }

        protected virtual void HandleSpecialMoveDeactivate(CharacterActor p_specialMoveActor)
        {
            StopMainParticles();
            ClearParticles();
        }

        /// <summary>
        /// Empty hook for subclasses to react when the special move hits a victim.
        /// </summary>
        protected virtual void HandleSpecialMoveAction(CharacterActor p_specialMoveActor, Component p_victim)
        {

        }
        #endregion

        #region Protected Methods

        protected virtual void SetupParticles()
        {
            PrepareParticleStorage();
            Transform parent = null;
            Vector3 localPosition;
            
            for(int i = 0; i < ParticlePrefabs.Count; i++)
            {
                // parent is passed by ref and resolved for each prefab from its SpawnLocation;
                // localPosition is the offset under that parent.
                ParticleInstanceUtilities.GetSpawnLocation(ParticlePrefabs[i].SpawnLocation, Actor.ModelInfo, ref parent, out localPosition);
                _mainParticleInstances[i] = ParticleSpawner.Spawn(ParticlePrefabs[i], parent, Quaternion.identity, localPosition);

                // Connect the particle to the character material by name
                foreach (AnimatedMaterialProperty animatedProperty in _mainParticleInstances[i].GetComponentsInChildren<AnimatedMaterialProperty>(true))
                {
                    // Only unassigned properties are linked. The property object's trimmed name is
                    // looked up with Transform.Find under the model's transform, so an object
                    // named " Body " binds to the child "Body"; if no child matches, the property
                    // stays unlinked.
                    if (animatedProperty.TargetRenderer == null)
                    {
                        string targetName = animatedProperty.name.Trim();
                        Transform targetTransform = Actor.ModelInfo.transform.Find(targetName);

                        if (targetTransform != null)
                            animatedProperty.TargetRenderer = targetTransform.GetComponent<Renderer>();
                    }
                }
            }
        }

        private void PrepareParticleStorage()
        {
            if (_mainParticleInstances == null)
            {
                // Created once with capacity only; the loop then pads with nulls so the indexed
                // assignment in SetupParticles is valid.
                _mainParticleInstances = new List<ParticleInstance>(ParticlePrefabs.Count);
            }

            while (_mainParticleInstances.Count < ParticlePrefabs.Count)
            {
                _mainParticleInstances.Add(null);
            }
        }

        private void PlayMainParticles()
        {
            for (int i = 0; i < _mainParticleInstances.Count; i++)
            {
                _mainParticleInstances[i].Play();
            }
        }

        private void StopMainParticles()
        {
            // Null entries are skipped, so stopping is harmless when a slot was never filled.
            for (int i = 0; i < _mainParticleInstances.Count; i++)
            {
                if (_mainParticleInstances[i] != null)
                {
                    _mainParticleInstances[i].Stop();
                }
            }
        }

        /// <summary>
        /// Only clears the references; the list keeps its length for the next activation.
        /// </summary>
        protected virtual void ClearParticles()
        {
            for (int i = 0; i < _mainParticleInstances.Count; i++)
            {
                _mainParticleInstances[i] = null;
            }
        }
        #endregion
    }
}
