/*
 * Slows the game while the left-side team makes a high pass. It restores normal speed and
 * completes the step when a shoot or pass input is buffered during that high pass. Four gameplay
 * signals are subscribed in OnEnable and dropped in OnDisable. The pass-begin handler lerps the
 * time scale down, and pass success, pass abort and the qualifying input each lerp it back to 1
 * over the same duration.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class HeaderTrainingAssist : BaseTrainingAssist 
    {
        /// <summary>
        /// Target time scale during a left-side high pass: 0.3 runs the game at about a third of
        /// normal speed.
        /// </summary>
        public float HighPassTimeScale = 0.3f;
        /// <summary>
        /// Seconds over which TimescaleManager lerps to the slow value; the same duration is reused
        /// when returning to 1.
        /// </summary>
        public float HighPassTimeScaleChangeDuration = 0.2f;

        void OnEnable()
        {
            Signals.Gameplay.OnPassActionBegin.AddListener(HandlePass);
            Signals.Gameplay.OnPassSuccess.AddListener(HandlePassSuccess);
            Signals.Gameplay.OnPassActionAbort.AddListener(HandlePassAbort);
            Signals.Gameplay.OnBufferInputAction.AddListener(HandleBufferInputAction);
        }
        
        void OnDisable()
        {
            Signals.Gameplay.OnPassActionBegin.RemoveListener(HandlePass);
            Signals.Gameplay.OnPassSuccess.RemoveListener(HandlePassSuccess);
            Signals.Gameplay.OnPassActionAbort.RemoveListener(HandlePassAbort);
            Signals.Gameplay.OnBufferInputAction.RemoveListener(HandleBufferInputAction);
        }

        void HandlePass(BallOwner pOwner, BallOwner pReceiver)
        {
            // Both conditions are needed, so an opponent's pass or a ground pass leaves the time
            // scale untouched.
            if(pOwner.Team == FieldSide.Left && Ball.Instance.IsPassingHigh)
            {
                TimescaleManager.LerpTimeScaleTo(HighPassTimeScale, HighPassTimeScaleChangeDuration);
            }
        }

        void HandlePassSuccess(FieldSide pTeam, BallOwner pOwner, BallOwner pReceiver)
        {
            // Speed is restored only for left-side passes, and pReceiver is not checked.
            if(pOwner.Team == FieldSide.Left)
            {
                ReturnTimescale();
            }
        }

        void HandlePassAbort()
        {
            // An abort carries no team, so speed is lerped back to 1 whoever was passing.
            ReturnTimescale();
        }


        void ReturnTimescale()
        {
            TimescaleManager.LerpTimeScaleTo(1.0f, HighPassTimeScaleChangeDuration);
        }

        void HandleBufferInputAction(CharacterActor pOwner, GameplayInput pInput)
        {
            if(pOwner.Team == FieldSide.Left && Ball.Instance.IsPassingHigh)
            {
                // Only ShootBegin or PassBegin count, and only while the ball is still passing
                // high. Speed is restored first, so the lerp back to 1 has already begun when
                // Success runs.
                if((pInput == GameplayInput.ShootBegin || pInput == GameplayInput.PassBegin))
                {
                    ReturnTimescale();
                    Success();
                }
            }
        }
    }
}
