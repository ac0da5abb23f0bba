/*
 * Shows a two-line star ball notification for one team, driven by the fiery-level combo, increase
 * and decrease signals. A combo with a positive level remembers its type and star count and shows
 * them, and a later increase of the same type shows again with those stars. Update counts the
 * shown notification down and hides it after TimeToHide seconds, and events tied to the other team
 * hide it at once. Showing hides the power-up notification, which does the same to this one.
 */
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.Component;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class StarBallNotificationComponent : MonoBehaviour
    {
        public FieldSide                  Team;
        public float                      TimeToHide = 2.0f;
        public bool                       HideOnStarBallDeactivated = true;
        public PowerUpNotificationComponent PowerUpNotification;
        public CompoundLabel              NotificationLabelLine1;
        public CompoundLabel              NotificationLabelLine2;

        private Animator  m_animator;
        private float     m_remainingTimeToHide;
        private bool      m_visible;

        /// <summary>
        /// Remembered from the last positive combo so that a matching increase can show its star
        /// count; cleared when that increase arrives or the combo level drops to zero.
        /// </summary>
        private StarBallEventType m_lastComboType;
        private int               m_lastComboStars;

        void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        void OnEnable()
        {
            Signals.Gameplay.OnFieryLevelCombo.AddListener( HandleFieryLevelCombo );
            Signals.Gameplay.OnFieryLevelIncrease.AddListener( HandleFieryLevelIncrease );
            Signals.Gameplay.OnFieryLevelDecrease.AddListener( HandleFieryLevelDecrease );
        }

        void OnDisable()
        {
            Signals.Gameplay.OnFieryLevelCombo.RemoveListener( HandleFieryLevelCombo );
            Signals.Gameplay.OnFieryLevelIncrease.RemoveListener( HandleFieryLevelIncrease );
            Signals.Gameplay.OnFieryLevelDecrease.RemoveListener( HandleFieryLevelDecrease );
        }

        void HandleFieryLevelCombo( StarBallEventType p_eventType, int p_comboLevel )
        {
            // Combos are ignored completely while the star ball is active, so the remembered combo
            // is left as it was.
            if( FieryBallSystem.StarBallActive)
                return;

            // The team is taken from the ball's last holder, since the combo signal carries no
            // team.
            if( Ball.Instance.LastTeamWithBall != Team )
            {
                Hide();
                return;
            }

            if( p_comboLevel > 0 )
            {
                m_lastComboType = p_eventType;
                m_lastComboStars = p_comboLevel;
                Show( p_eventType, p_comboLevel );
                m_remainingTimeToHide = TimeToHide;
            }
            else
            {
                // A zero combo level forgets the remembered combo, so a later increase shows no
                // stars.
                m_lastComboType = StarBallEventType.None;
                m_lastComboStars = 0;
                Hide();
            }
        }
        void HandleFieryLevelIncrease( StarBallEventType p_eventType, FieldSide p_team )
        {
            if( p_team != Team )
            {
                Hide();
                return;
            }

            // For example, a combo of some type at 3 stars followed by an increase of that type
            // shows 3 stars, while an increase of any other type shows 0.
            if( m_lastComboType == p_eventType )
            {
                Show( p_eventType, m_lastComboStars );
            }
            else
            {
                Show( p_eventType );
            }
            // Cleared after use, so a second increase of the same type shows 0 stars until another
            // combo arrives.
            m_lastComboType = StarBallEventType.None;
            // Increases and combos both restart the hide timer.
            m_remainingTimeToHide = TimeToHide;
        }
        void HandleFieryLevelDecrease()
        {
            // Does not check the team, so a decrease hides both teams' notifications when the flag
            // is set.
            if( HideOnStarBallDeactivated )
            {
                Hide();
            }
        }

        /// <summary>
        /// Does not reset the hide timer; every caller sets m_remainingTimeToHide right after
        /// calling Show.
        /// </summary>
        private void Show( StarBallEventType p_eventType, int p_stars = 0 )
        {
            NotificationLabelLine1.Text = LocalizationFacade.GetStarBallNotificationText( p_eventType, 1 );
            NotificationLabelLine2.Text = LocalizationFacade.GetStarBallNotificationText( p_eventType, 2 );

            m_animator.SetInteger( "Stars", p_stars );
            m_animator.SetBool( "Shown", true );
            m_visible = true;

            // Keeps the power-up notification from being shown at the same time as this one.
            PowerUpNotification.Hide();
        }

        public void Hide()
        {
            m_animator.SetBool( "Shown", false );
            m_visible = false;
        }

        void Update()
        {
            if( m_visible )
            {
                m_remainingTimeToHide -= Time.deltaTime;

                // The countdown runs only while visible, and Hide clears m_visible, so it stops
                // once the notification is hidden.
                if( m_remainingTimeToHide < 0.0f )
                {
                    Hide();
                }
            }
        }
    }
}
