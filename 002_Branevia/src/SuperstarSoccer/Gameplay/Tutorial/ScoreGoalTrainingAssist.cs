/*
 * Completes the goal step when the left-side team scores. While the step is enabled, it also sets
 * the right-side goalkeeper's next roll to 1.0 on every frame.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class ScoreGoalTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Match.OnGoalScored.AddListener(HandleGoalScored);
        }

        void OnDisable()
        {
            Signals.Match.OnGoalScored.RemoveListener(HandleGoalScored);
        }

        void HandleGoalScored(FieldSide pTeam, CharacterActor pScorer)
        {
            // Goals by the right side are ignored, and the scorer is not checked.
            if(pTeam == FieldSide.Left)
            {
                Success();
            }
        }

        void Update()
        {
            CharacterActor aGkRight = CharacterManager.GetGoalKeeper(FieldSide.Right);
            // The right keeper is looked up and null-checked each frame. The roll is set anew
            // every frame the step is active, not only once.
            if(aGkRight != null)
            {
                (aGkRight.CharacterAgent as GoalKeeperAgent).SetNextRoll(1.0f); 
            }
        }
    }
}
