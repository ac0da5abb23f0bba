/*
 * Closes itself without success when the ball gets an owner on the left-side team. It listens to
 * the ball-owner signal only while enabled.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class NoBallFallbackAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnBallOwnerSet.AddListener(HandleBallOwnerSet);
        }
        void OnDisable()
        {
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(HandleBallOwnerSet);
        }

        void HandleBallOwnerSet(BallOwner pNewOwner, bool pSendNetworkEvent)
        {
            // A null owner and an opponent owner both leave the assist open, and pSendNetworkEvent
            // plays no part.
            if(pNewOwner != null)
            {
                if(pNewOwner.Team == FieldSide.Left)
                {
                    CloseAssist(false);
                }
            }
        }
    }
}
