/*
 * Receives Animator clip events on the animated model and forwards them to the PlayerAnimation
 * found on this object or a parent. Each clip event is mapped to an event type. The firing state's
 * tag picks the source action: tackle, dribble recovery, stun, or none if no tag matches.
 * LaunchBall bypasses PlayerAnimation and dispatches a gameplay signal.
 */
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Utilities;
using strange.extensions.signal.impl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Animation
{
    public class PlayerAnimationEventDispatcher : MonoBehaviour
    {
        PlayerAnimation m_playerAnimation;

        void Start()
        {
            // Looked up once in Start. Events fired before Start, or with no PlayerAnimation above
            // this object, are dropped.
            m_playerAnimation = GetComponentInParent<PlayerAnimation>();
        }

        void HandleAnimationEvent(BaseMechanic.AnimationEventTypes p_eventType, AnimatorStateInfo p_stateInfo)
        {
            if (m_playerAnimation == null)
                return;

            if (p_eventType == BaseMechanic.AnimationEventTypes.FinishMechanic)
            {
                DebugMessenger.LogError("-------------FINISH MECHANIC-------------", this);
            }

            CharacterAction eventSource = CharacterAction.None;
            // Tags are checked in this order and the first match wins. A state with none of these
            // tags reports CharacterAction.None.
            if (p_stateInfo.IsTag("tackle"))
            {
                eventSource = CharacterAction.Tackle;
            }
            else if (p_stateInfo.IsTag("dribble"))
            {
                eventSource = CharacterAction.DribbleRecovery;
            }
            else if (p_stateInfo.IsTag("stun"))
            {
                eventSource = CharacterAction.Stun;
            }
            if (m_playerAnimation != null)
            {
                m_playerAnimation.DispatchAnimationEvent(p_eventType, eventSource);
            }
        }

        public void ExecuteAction(AnimationEvent p_eventData)
        {
            // ExecuteAction, FinishAction and FinishMechanic are the names animation clips call.
            // Each one passes on the firing state's info.
            HandleAnimationEvent(BaseMechanic.AnimationEventTypes.ExecuteAction, p_eventData.animatorStateInfo);
        }

        public void FinishAction(AnimationEvent p_eventData)
        {
            HandleAnimationEvent(BaseMechanic.AnimationEventTypes.FinishAction, p_eventData.animatorStateInfo);
        }

        public void FinishMechanic(AnimationEvent p_eventData)
        {
            DebugMessenger.Log("Finish Mechanic Event: " + p_eventData.animatorClipInfo.clip.name, this);
            HandleAnimationEvent(BaseMechanic.AnimationEventTypes.FinishMechanic, p_eventData.animatorStateInfo);
        }

        public void LaunchBall()
        {
            // A static gameplay signal, so listeners receive it no matter which character launched
            // the ball.
            OnLaunchBallEvent.Dispatch();
        }
    }
}
