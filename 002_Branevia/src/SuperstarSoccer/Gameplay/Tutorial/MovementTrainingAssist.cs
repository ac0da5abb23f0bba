/*
 * Checks every frame whether the local player's current character has any movement input. It calls
 * Success once the input direction's magnitude is above zero.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Gameplay;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Input;

namespace Branevia.SuperstarSoccer.Gameplay.Tutorial
{
    public class MovementTrainingAssist : BaseTrainingAssist 
    {
        void Update()
        {
            CharacterActor aOwner = InputManager.GetLocalPlayerInput().CurrentTarget;
            
            // CurrentTarget can be null, and nothing is checked until a character exists.
            if(aOwner != null)
            {
                if(aOwner.CharacterMovement.InputDirection.magnitude > 0)
                {
                    Success();
                }
            }
        }
    }
}
