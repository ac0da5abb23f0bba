/*
 * Pooled pickup that grants a power-up to an active character on contact. Initialize picks the
 * animator prop for its type. Contact by a character that holds an ActiveCharacterIndicator plays
 * the capture animation, despawns the pickup, and asks CharacterPowerUps to activate the effect. A
 * goal or the end of the match despawns every live pickup. Despawning disables the component,
 * which is also how PowerUpSpawner knows to drop it.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Field;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.PowerUps
{
    public class PowerUpTrigger : MonoBehaviourWithAnimator
    {
        [Serializable]
        public struct PowerUpPropAnimatorId
        {
            public PowerUp.PowerUpTypes PowerUpType;
            public int Id;
        }

        public List<PowerUpPropAnimatorId> PowerUpPropsIds;

        public PowerUp.PowerUpTypes PowerUpType { get; private set; }

        /// <summary>
        /// Subscribed only while enabled, so recycled pickups sitting in the pool ignore goals.
        /// </summary>
        void OnEnable()
        {
            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
            Signals.Match.OnMatchEnded.AddListener(HandleMatchEnded);
        }

        void OnDisable()
        {
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
            Signals.Match.OnMatchEnded.RemoveListener(HandleMatchEnded);
        }

        void HandleGoalScored(FieldSide pScoringTeam, CharacterActor pScoringCharacter)
        {
            Despawn();
        }

        void HandleMatchEnded()
        {
            Despawn();
        }

        public void Initialize(PowerUp.PowerUpTypes pPowerUpType)
        {
            PowerUpType = pPowerUpType;

            // List.Find returns a default struct when nothing matches, so an unlisted type gets
            // animator id 0.
            var animatorId = PowerUpPropsIds.Find(item => item.PowerUpType == PowerUpType).Id;
            _animator.SetInteger("Event_Type", animatorId);

             _animator.SetBool("Is_On", true);
        }

        void OnTriggerEnter(Collider p_collider)
        {
            var character = p_collider.GetComponentInParent<CharacterActor>();
            
            // The enabled check stops a pickup that was already despawned this frame from being
            // collected twice.
            if (character != null && character.GetComponentInChildren<Input.ActiveCharacterIndicator>() != null && enabled)
            {
                CollectAndActivate(character);
            }
        }

        public void CollectAndActivate(CharacterActor pCharacter, float pForcedDuration = 0)
        {
            _animator.SetTrigger("Captured");

            // The pickup is despawned before activation. Listeners to OnPowerUpCollected therefore
            // receive an already recycled trigger, although its PowerUpType is still set.
            Despawn();

            CharacterPowerUps.Instance.ActivatePowerUp(pCharacter, PowerUpType, pForcedDuration);

            Signals.Gameplay.OnPowerUpCollected.Dispatch(this, pCharacter);
        }

        void Despawn()
        {
            _animator.SetBool("Is_On", false);
            gameObject.SetActive(false);
            enabled = false;

            ObjectPool.Recycle(this);
        }
    }
}
