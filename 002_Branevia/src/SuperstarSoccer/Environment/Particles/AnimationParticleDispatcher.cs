/*
 * Spawns particle effects named by event strings, looked up in the serialized ParticleEvents list,
 * at a location worked out from the character's model. PlayParticle finds the event's montage,
 * enforces its cooldown, spawns and plays the instance, and keeps looping ones by event name so
 * that StopParticle can stop them. Deactivate empties the list, so both calls return early from
 * then on.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Characters;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    public class AnimationParticleDispatcher : ActorComponent<CharacterActor>
    {
        [SerializeField]
        public List<ParticleMontage> ParticleEvents;

        private Dictionary<string, ParticleInstance> m_particleMap = new Dictionary<string, ParticleInstance>();

        /// <summary>
        /// Uses the actor's model info when an actor is present, otherwise a CharacterModelInfo on
        /// this object; PlayParticle does nothing when neither exists.
        /// </summary>
        private CharacterModelInfo ModelInfo
        {
            get
            {
                if (Actor != null)
                {
                    return Actor.ModelInfo;
                }
                else
                {
                    return GetComponent<CharacterModelInfo>();
                }
            }
        }

        [Serializable]
        public class ParticleMontage
        {
            public string EventName = String.Empty;

            public ParticleInstance Particle;

            public Transform AttachTo;

            public Vector3 Displacement = Vector3.zero;

            public float CooldownTime;

            [HideInInspector]
            public float LastPlayTime;
        }

        /// <summary>
        /// Drops all particle events, properly disabling the component
        /// </summary>
        /// <remarks>
        /// This is necessary since we don't serialize the list at runtime, but need to avoid further instantiation in some particular cases (VoidMinion)
        /// Also, no reason to keep the data there, since no more instances Will exist; this can also happen by positioning a dispatcher inside a prefab
        /// </remarks>
        public void Deactivate()
        {
            ParticleEvents = null;
        }

        public void PlayParticle(string p_eventName)
        {
            if (ParticleEvents == null || ParticleEvents.Count == 0 ||
                string.IsNullOrEmpty(p_eventName) ||
                ModelInfo == null)
            {
                return;
            }

            ParticleMontage montage = null;

            for (int i = 0; i < ParticleEvents.Count; i++)
            {
                ParticleMontage per = ParticleEvents[i];
                // Event names match ignoring case, and the first matching montage wins.
                if (per.EventName.Equals(p_eventName, StringComparison.InvariantCultureIgnoreCase))
                {
                    montage = per;
                    break;
                }
            }

            if (montage != null)
            {
                // LastPlayTime is stamped on each play; with CooldownTime 2 and a play at 10.0, a
                // request at 11.5 is dropped and one at 12.1 plays.
                if (Time.time - montage.LastPlayTime > montage.CooldownTime)
                {
                    Transform pAttachTo = montage.AttachTo;

                    Vector3 pSpawnPosition;
                    Quaternion pRotation = Quaternion.identity;

                    // May replace the attach transform through ref, based on the particle's
                    // SpawnLocation; Displacement is added after the position is computed.
                    ParticleInstanceUtilities.GetSpawnLocation(montage.Particle.SpawnLocation, ModelInfo, ref pAttachTo, out pSpawnPosition);
                    pSpawnPosition += montage.Displacement;
                    ParticleInstance p = ParticleSpawner.Spawn<ParticleInstance>(montage.Particle, pAttachTo, pRotation, pSpawnPosition);

                    p.Play();
                    montage.LastPlayTime = Time.time;

                    if (p.HasLoop)
                    {
                        // Keyed by the caller's string as given, not by the montage name, and the
                        // dictionary compares case-sensitively, so StopParticle needs the same
                        // spelling. Replaying a looping event overwrites the entry, after which
                        // the earlier instance can no longer be stopped here.
                        m_particleMap[p_eventName] = p;
                    }
                }
            }
        }

        public void StopParticle(string p_eventName)
        {
            if (ParticleEvents == null || ParticleEvents.Count == 0 ||
                string.IsNullOrEmpty(p_eventName))
            {
                return;
            }

            ParticleInstance particleInstance;
            // Only looping instances are stored, so stopping a one-shot event does nothing.
            if (m_particleMap.TryGetValue(p_eventName, out particleInstance))
            {
                particleInstance.Stop();

                if (particleInstance.HasLoop)
                {
                    m_particleMap.Remove(p_eventName);
                }
            }
        }
    }
}
