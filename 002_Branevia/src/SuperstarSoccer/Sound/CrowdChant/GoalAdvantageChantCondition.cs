/*
 * Asks for a chant for the scoring side each time a goal leaves that side ahead by more than
 * GoalAdvantage.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound.CrowdChant
{
    public class GoalAdvantageChantCondition : BaseChantCondition
    {
        public int GoalAdvantage = 3;

        private void OnEnable()
        {
            Signals.Match.OnGoalScored.AddListener(OnGoalScored);
        }

        private void OnDisable()
        {
            Signals.Match.OnGoalScored.RemoveListener(OnGoalScored);
        }

        private void OnGoalScored(FieldSide p_side, CharacterActor p_scorer)
        {
            var leftTeamScore = MatchController.LeftTeamScore;
            var rightTeamScore = MatchController.RightTeamScore;

            // The lead must be strictly greater than GoalAdvantage: with 3, a 4-0 score chants and
            // a 3-0 score does not.
            if ((p_side == FieldSide.Left && leftTeamScore - rightTeamScore > GoalAdvantage) ||
                p_side == FieldSide.Right && rightTeamScore - leftTeamScore > GoalAdvantage)
            {
                // The per-side cooldown is still checked inside StartChanting.
                StartChanting(p_side);
            }
        }
    }
}
