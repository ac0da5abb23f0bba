/*
 * Lets a click skip the match intro, but only within a window that opens three seconds after match
 * loading finishes. The window closes when the match starts, when the kickoff camera transition is
 * signalled, or once a skip has been made. A skip plays the flying-ball transition and passes a
 * callback that dispatches the SkipIntro scene trigger. Closing deactivates the GameObject, which
 * runs OnDisable and removes all three listeners.
 */
using System;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.Ingame.View;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
    public class IntroSkipComponent : MonoBehaviour, IPointerClickHandler
    {
        private bool m_enabled;

        void OnEnable()
        {
            // Cleared on every enable, so clicks made before loading finishes do nothing.
            m_enabled = false;
            
            Signals.Match.OnMatchLoadingFinished.AddListener(EnableComponent);
            Signals.Match.OnMatchStart.AddListener(DisableComponent);
            Signals.Environment.OnAnimationSignal.AddListener(HandleAnimationSignal);
        }
        void OnDisable()
        {
            Signals.Match.OnMatchLoadingFinished.RemoveListener(EnableComponent);
            Signals.Match.OnMatchStart.RemoveListener(DisableComponent);
            Signals.Environment.OnAnimationSignal.RemoveListener(HandleAnimationSignal);
        }

        private void EnableComponent()
        {
            // Invoke finds the method by its name string, so renaming EnableComponentInvoked needs
            // this string changed to match.
            Invoke("EnableComponentInvoked", 3.0f);
        }
        private void EnableComponentInvoked()
        {
            m_enabled = true;
        }
        private void DisableComponent()
        {
            m_enabled = false;
            // Deactivating the object runs OnDisable, which removes the signal listeners.
            this.gameObject.SetActive( false );
        }

        private void HandleAnimationSignal( AnimationSignal p_signal, AnimatorStateInfo p_stateInfo )
        {
            if( p_signal == AnimationSignal.StartKickoffCameraTransition )
            {
                DisableComponent();
            }
        }

        public void OnPointerClick( PointerEventData eventData )
        {
            if( m_enabled )
            {
                // The SkipIntro trigger is sent from the callback given to PlayTransition, not at
                // this point. The component closes right after the transition is started.
                FlyingBallController.PlayTransition( () => { SceneTriggerDispatcher.Dispatch( SceneTrigger.SkipIntro ); } );
                DisableComponent();
            }
        }
    }
}
