/*
 * A pooled button that rises through its animator when spawned. When a local human player walks
 * into its trigger, it reports that player's team through OnPress. Presses are ignored while the
 * button is not running or the match timer is stopped. Despawning clears the press listeners,
 * lowers the button and waits for the animator's Hidden bool, then signals despawn and returns to
 * the pool.
 */
using System.Collections;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Hazards.Clarence
{
    public class ButtonHazard : Hazard
    {
        private Animator m_animator;

        private static int m_activatedBoolHash = Animator.StringToHash("Up");
        private static int m_hiddenBoolHash = Animator.StringToHash("Hidden");

        public Signal<FieldSide> OnPress = new Signal<FieldSide>();

        public override void Spawn()
        {
            base.Spawn();
            gameObject.SetActive(true);

            m_animator.SetBool(m_activatedBoolHash, true);
        }

        public override void Despawn(bool p_sendNetworkEvent = true)
        {
            // Cleared before the running check, so listeners are removed even if the button is
            // already despawning.
            OnPress.Clear();

            if (!IsRunning)
                return;

            base.Despawn(p_sendNetworkEvent);

            StartCoroutine(OnDespawnCR());
        }

        private void OnTriggerEnter(Collider p_other)
        {
            if (!IsRunning || !MatchController.MatchTimerRunning)
                return;

            // GetComponentInParent lets a hit on any child collider of a character count.
            CharacterActor actor = p_other.GetComponentInParent<CharacterActor>();

            // Button can only be pressed by the local player
            if (actor == null || !(actor.IsLocal && !actor.ControlledByCharacterAI))
                return;

            OnPress.Dispatch(actor.Team);
        }

        private void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        private IEnumerator OnDespawnCR()
        {
            m_animator.SetBool(m_activatedBoolHash, false);

            // Waits one frame at a time until the lowering animation sets Hidden.
            while (!m_animator.GetBool(m_hiddenBoolHash))
                yield return null;

            _onDespawn.Dispatch();
            gameObject.SetActive(false);

            ObjectPool.Recycle(this);
        }
    }
} // End of namespace.
