/*
 * When a special move's action triggers on a component, resets the charge, then stuns a character
 * target for KnockdownTime with a vulnerability taken from the attacker's model, or despawns a
 * hazard. Any other component type gets only the base handling and the charge reset. The
 * attacker's secondary action is cleared in every case.
 */
using UnityEngine ;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves;
using Branevia.SuperstarSoccer.Gameplay.Hazards;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class StunOnActionSpecialMove : SpecialMove
    {
        #region Public Methods
        public override void StartSpecialMoveAction(Component p_triggerActor)
        {
            base.StartSpecialMoveAction(p_triggerActor);
            ResetCharge();

            if (p_triggerActor is CharacterActor)
            {
                CharacterActor target = p_triggerActor as CharacterActor;
                target.Mechanics.Stun(KnockdownTime, Actor, StunVulnerability.GetSpecialAction(Actor.Model));
            }
            else if (p_triggerActor is Hazard)
            {
				Hazard hazard = p_triggerActor as Hazard;
				hazard.Despawn( true );
            }

            Actor.SecondaryAction = Input.CharacterAction.None;
        }
        #endregion
    }
}
