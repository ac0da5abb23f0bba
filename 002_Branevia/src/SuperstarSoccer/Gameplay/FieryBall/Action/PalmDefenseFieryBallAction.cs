/*
 * Raises the fiery ball level whenever a goalkeeper defense succeeds with the Palm reaction; other
 * reactions are ignored.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.AI;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class PalmDefenseFieryBallAction : FieryBallAction
    {
        #region Unity Methods

        private void OnEnable()
        {
            GameplaySignals.OnDefenseSuccess.AddListener(OnDefenseSuccess);
        }

        private void OnDisable()
        {
            GameplaySignals.OnDefenseSuccess.RemoveListener(OnDefenseSuccess);
        }

        #endregion // Unity Methods

        private void OnDefenseSuccess(FieldSide p_team, GoalKeeperAgent.DefenseReactionType p_defenseType)
        {
            if (p_defenseType == GoalKeeperAgent.DefenseReactionType.Palm)
            {
                // No team is passed, so the base class credits the team that last had the ball.
                OnActionSuccess();
            }
        }
    }
}
