/*
 * Shows a notification when a power-up begins for a player of the configured team. Each
 * notification hides the star ball notification, turns on only the containers for that power-up
 * type, and sets the Animator's Shown flag and ShowMultiplier. StarBallNotificationComponent calls
 * Hide on this component when it shows itself, so the two replace each other.
 * PowerUpNotificationParameterReset clears Shown again from inside the Animator.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class PowerUpNotificationComponent : MonoBehaviour
    {
        [Serializable] public struct PowerUpContainer
        {
            public PowerUp.PowerUpTypes Type;
            public GameObject           Container;
        }
        
        public List<PowerUpContainer>     PowerUpList = new List<PowerUpContainer>();
        public FieldSide                  Team = FieldSide.Left;
        public float                      NotificationDuration = 2.0f;
        public StarBallNotificationComponent StarBallNotification;

        private Animator m_animatorCache;
        private Animator m_animator
        {
            get { return m_animatorCache?? (m_animatorCache = GetComponent<Animator>()); }
        }

        void OnEnable()
        {
            Signals.Gameplay.OnPowerUpBegin.AddListener( HandlePowerUp );
            // Keeps the duration at least 0.01 seconds, so the division in Show always has a
            // positive divisor.
            NotificationDuration = Mathf.Max( 0.01f, NotificationDuration );
        }
        void OnDisable()
        {
            Signals.Gameplay.OnPowerUpBegin.RemoveListener( HandlePowerUp );
        }

        private void HandlePowerUp( CharacterActor p_actor, PowerUp.PowerUpTypes p_type, float p_duration )
        {
            // Power-ups begun by the other team's actors are ignored.
            if( p_actor.Team == Team )
            {
                Show( p_type );
            }
        }

        private void Show( PowerUp.PowerUpTypes p_type )
        {
            StarBallNotification.Hide();

            EnablePowerUp( p_type );

            m_animator.SetBool( "Shown", true );
            // The inverse of the duration; for example, 2.0 seconds gives 0.5. The 0.01 floor is
            // applied again in case the field has changed since OnEnable.
            m_animator.SetFloat( "ShowMultiplier", 1.0f / Mathf.Max( 0.01f, NotificationDuration ) );
        }

        public void Hide()
        {
            m_animator.SetBool( "Shown", false );
        }

        private void EnablePowerUp( PowerUp.PowerUpTypes p_type )
        {
            for( int i = 0; i < PowerUpList.Count; ++i )
            {
                // Every container whose type matches is turned on and all others are turned off;
                // if no entry matches, none stays visible.
                PowerUpList[i].Container.SetActive( PowerUpList[i].Type == p_type );
            }
        }
    }
}
