/*
 * Completes the star ball step only when the fiery level rises with the HoldThisCharge event for
 * the left-side team. Other event types, and any increase for the right side, are ignored. The
 * signal is listened to only while the component is enabled.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class StarBallTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
        }
        
    	void OnDisable()
        {
            Signals.Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
        }

        void HandleFieryLevelIncrease(StarBallEventType pStarBallEventType, FieldSide pTeam)
        {
            if(pStarBallEventType == StarBallEventType.HoldThisCharge && pTeam == FieldSide.Left)
            {
                Success();
            }
        }
    }
}
