/*
 * Places a name-and-icon indicator over a character, using the screen tracking done by
 * WorldTransformAlignedComponent's LateUpdate. Setup is lazy: LateUpdate calls Initialize every
 * frame until the target CharacterActor can be found above WorldTarget. Initialize then sets the
 * localized name, keeps only the icons whose team and role match the actor, tints them and
 * destroys the rest. After setup, each frame passes on-screen, focus and pass-target state to the
 * Animator, and while the actor is off screen an arrow turns toward it. When the match ends, the
 * object deactivates itself.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.Ingame.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    using UI.Component;
    class HeadIndicatorComponent : WorldTransformAlignedComponent
    {
        /// <summary>
        /// Lists the objects that are kept and shown when the target actor's team and role both
        /// equal Team and Role.
        /// </summary>
        [Serializable] public class IconEntry
        {
            public FieldSide              Team;
            public CharacterRole          Role    = CharacterRole.Captain;
            public List<GameObject>       Objects = new List<GameObject>();
        }

        public Transform                  ArrowPivot;
        public CompoundLabel              NameLabel;

        public float                      ArrowRotateSpeed = 250.0f;
        public Color                      LocalTeamColor = Color.blue;
        public Color                      OtherTeamColor = Color.red;

        public List<IconEntry>            Icons         = new List<IconEntry>();
        private CharacterActor            _targetActor;
        /// <summary>
        /// Searches WorldTarget's parents only while the cached actor is null, so it stays null
        /// until WorldTarget is assigned and is looked up again on later calls.
        /// </summary>
        private CharacterActor            m_targetActor
        {
            get
            {
                if( _targetActor == null && WorldTarget != null )
                {
                    _targetActor = WorldTarget.GetComponentInParent<CharacterActor>();
                }
                return _targetActor;
            }
        }

        private Animator                  m_animator;
        private bool                      m_initialized;
        /// <summary>
        /// Holds the previous frame's on-screen result, so LateUpdate can spot the frame on which
        /// the actor leaves the screen.
        /// </summary>
        private bool                      m_isInsideScreen;
        private float                     m_currentArrowAngle;

        private const string              InsideScreenParameter = "InsideScreen";
        private const string              FocusedParameter      = "Focused";
        private const string              PassTargetParameter   = "PassTarget";

        void Awake()
        {
            m_animator = GetComponent<Animator>();
        }

        void Initialize()
        {
            if( m_initialized )
                return;
            // Returns before setting m_initialized, so LateUpdate tries again next frame until an
            // actor is found.
            if( this.m_targetActor == null )
                return;

            NameLabel.Text = LocalizationFacade.GetCharacterName( m_targetActor );

            // The three passes run in order (hide all, show matches, destroy hidden ones). An
            // object listed under both a matching and a non-matching entry is switched back on in
            // the second pass, so it survives the third.
            foreach( var l_iconEntry in Icons )
            {
                foreach( var l_iconObject in l_iconEntry.Objects )
                {
                    l_iconObject.SetActive( false );
                }
            }

            foreach( var l_iconEntry in Icons )
            {
                foreach( var l_iconObject in l_iconEntry.Objects )
                {
                    if( l_iconEntry.Team == m_targetActor.Team && l_iconEntry.Role == CharacterEnums.GetRoleFromCharacter( m_targetActor.Model ) )
                    {
                        l_iconObject.SetActive( true );
                        SetTeamColor( l_iconObject );
                    }
                }
            }

            foreach( var l_iconEntry in Icons )
            {
                foreach( var l_iconObject in l_iconEntry.Objects )
                {
                    if( l_iconObject.activeSelf == false )
                    {
                        // Setup happens only once because m_initialized is set below, so the Icons
                        // lists are not walked again after these objects are destroyed.
                        Destroy( l_iconObject );
                    }
                }
            }

            m_initialized = true;
        }

        /// <summary>
        /// Expects an Image on the object. The actor's side is compared with the side the local
        /// team plays on: for example, an actor on the Right while the local team is on the left
        /// gets OtherTeamColor.
        /// </summary>
        private void SetTeamColor( GameObject pGameObject )
        {
            Image l_characterColorImage = pGameObject.GetComponent<Image>();

            if (m_targetActor.Team == FieldSide.Left)
            {
                l_characterColorImage.color = ChangeActivationOnLeftTeamLocal.IsLocalTeamOnTheLeft() ? LocalTeamColor : OtherTeamColor;
            }
            else
            {
                l_characterColorImage.color = ChangeActivationOnLeftTeamLocal.IsLocalTeamOnTheLeft() ? OtherTeamColor : LocalTeamColor;
            }
        }
        protected override void LateUpdate()
        {
            base.LateUpdate();

            Initialize();

            if( m_initialized )
            {
                // The bounds are strict, so a normalized position exactly on 0 or 1 counts as off
                // screen.
                bool insideScreen = m_screenPos.x > 0.0f && m_screenPos.y > 0.0f && m_screenPos.x < 1.0f && m_screenPos.y < 1.0f;

                // True only on the frame the actor goes from inside to outside, so the arrow snaps
                // to its new angle instead of turning from an old one.
                bool transition = m_isInsideScreen && insideScreen == false;
                m_isInsideScreen = insideScreen;

                m_animator.SetBool( InsideScreenParameter, insideScreen );
                m_animator.SetBool( FocusedParameter, m_targetActor.IsInputTarget );
                m_animator.SetBool( PassTargetParameter, m_targetActor.IsPassTarget );

                if( insideScreen == false )
                {
                    // Points from the clamped border position toward the true off-screen position,
                    // so it only has a direction when clamping has moved the indicator.
                    Vector2 arrowDir = ( m_screenPos - m_clampedScreenPos ).normalized;
                    // Vector2.Angle gives 0 to 180 degrees measured from left, and the sign is
                    // flipped when the direction points up. For example, right gives 180, and
                    // straight up gives 90, which becomes -90.
                    float targetAngle = Vector2.Angle( Vector2.left, arrowDir );
                    if( arrowDir.y > 0.0f )
                    {
                        targetAngle = -targetAngle;
                    }

                    if( transition )
                    {
                        m_currentArrowAngle = targetAngle;
                    }
                    else
                    {
                        // MoveTowardsAngle takes the shorter way round 360 degrees and turns at
                        // most ArrowRotateSpeed degrees per second, 250 by default.
                        m_currentArrowAngle = Mathf.MoveTowardsAngle( m_currentArrowAngle, targetAngle, ArrowRotateSpeed * Time.deltaTime );
                    }

                    ArrowPivot.transform.localRotation = Quaternion.AngleAxis( m_currentArrowAngle, Vector3.forward );
                }
            }
        }

        void OnEnable()
        {
            // This listener is removed only in OnDestroy, so it stays registered while
            // HandleMatchEnded has the object deactivated.
            Signals.Match.OnMatchEnded.AddListener( HandleMatchEnded );
        }

        void OnDestroy()
        {
            Signals.Match.OnMatchEnded.RemoveListener( HandleMatchEnded );
        }

        void HandleMatchEnded()
        {
            this.gameObject.SetActive( false );
        }
    }
}
