/*
 * Completes the pass step when a left-side player begins a pass that is not high. It is the mirror
 * of the high-pass step, so a high pass does not count here.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class PassTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnPassActionBegin.AddListener(HandlePass);
        }
        void OnDisable()
        {
            Signals.Gameplay.OnPassActionBegin.RemoveListener(HandlePass);
        }

        void HandlePass(BallOwner pOwner, BallOwner pReceiver)
        {
            // pReceiver is ignored, so a pass to any target counts.
            if(pOwner.Team == FieldSide.Left && !Ball.Instance.IsPassingHigh)
            {
                Success();
            }
        }
    }
}
