/*
 * Completes the special-move step when the left-side captain activates a special move. It turns on
 * the special move bar's tutorial regeneration for as long as the step is enabled.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class SpecialMoveTrainingAssist : BaseTrainingAssist 
    {
        void OnEnable()
        {
            Signals.Gameplay.OnSpecialMoveActivate.AddListener(HandleSpecialMoveActivate);
            SpecialMoveBar.TutorialRegenActive = true; 
        }
        void OnDisable()
        {
            Signals.Gameplay.OnSpecialMoveActivate.RemoveListener(HandleSpecialMoveActivate);
            // TutorialRegenActive is set through the type name, so clearing it here stops the flag
            // from carrying into later play.
            SpecialMoveBar.TutorialRegenActive = false; 
        }

        void HandleSpecialMoveActivate(CharacterActor pCaptain)
        {
            // A right-side captain's special move does not complete the step.
            if(pCaptain.Team == FieldSide.Left)
            {
                Success();
            }
        }
    }
}
