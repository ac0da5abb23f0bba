/*
 * Completes the shoot step when any left-side ball owner shoots, listening to the shoot signal
 * only while enabled. The direction and both boolean flags are ignored, so every kind of left-side
 * shot counts.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class ShootTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnShootBall.AddListener(HandleShootBall);
        }
        void OnDisable()
        {
            Signals.Gameplay.OnShootBall.RemoveListener(HandleShootBall);
        }

        void HandleShootBall(BallOwner pOwner, Vector3 pDirection, bool pBool1, bool pBool2)
        {
            if(pOwner.Team == FieldSide.Left)
            {
                Success();
            }
        }
    }
}
