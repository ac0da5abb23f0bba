/*
 * Base for fiery ball triggers: subclasses detect their event and call OnActionSuccess to shift
 * the level.
 */
using UnityEngine;

using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public abstract class FieryBallAction : MonoBehaviour
    {
        public StarBallEventType EventType;
        public int FireLevelIncrease = 1;

        protected void OnActionSuccess(FieldSide p_team = FieldSide.Undefined)
        {
            // Without a team, the credit goes to the team that last had the ball.
            if (p_team == FieldSide.Undefined)
            {
                p_team = Ball.Instance.LastTeamWithBall;
            }
            FieryBallSystem.ShiftLevel(FireLevelIncrease, EventType, p_team);
        }
    }
}
