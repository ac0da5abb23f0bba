/*
 * Base component for pooled particle effects driven by an Animator. Play sets the loop flag and
 * fires the play trigger; Stop fires the stop trigger only for looping effects. Despawn notifies
 * the listeners and then returns the object to ParticleSpawner's pool. The testing flag lets
 * TestPlay run the effect without taking that despawn path.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Environment.Particles
{
    [RequireComponent(typeof(Animator))]
    public class ParticleInstance : MonoBehaviour
    {
        public enum ESpawnLocation
        {
            World,
            Root,
            SpecialPivot,
            VictimCenter,
        }

        public bool HasLoop;
        public ESpawnLocation SpawnLocation;

        protected bool _testing;

        private Animator m_animatorCache;

        private static int m_playTriggerHash = Animator.StringToHash("Play");
        private static int m_stopTriggerHash = Animator.StringToHash("Stop");
        private static int m_loopBooleanHash = Animator.StringToHash("HasLoop");

        protected Animator _animator
        {
            get { return m_animatorCache ?? (m_animatorCache = GetComponent<Animator>()); }
        }

        protected Signal _onDespawn = new Signal();

        public virtual void Play()
        {
            // The loop flag is set before the trigger, so it already holds its value when the play
            // trigger is evaluated.
            _animator.SetBool(m_loopBooleanHash, HasLoop);
            _animator.SetTrigger(m_playTriggerHash);
        }

        public virtual void Stop()
        {
            if (HasLoop)
            {
                _animator.SetTrigger(m_stopTriggerHash);
            }
        }

        public virtual void AddDespawnListener(System.Action p_onDespawn)
        {
            // AddOnce drops each listener after its first dispatch, so callers register again for
            // every spawn.
            _onDespawn.AddOnce(p_onDespawn);
        }

        public virtual void Despawn()
        {
            if (_testing)
            {
                _testing = false;
            }
            else
            {
                _onDespawn.Dispatch();
                ParticleSpawner.Recycle(this);
            }
        }

        protected virtual void TestPlay()
        {
            if (!_testing)
            {
                _testing = true;
                Play();
            }
        }
    }
}
