/*
 * Extends the dribble so that its active window also arms a stun trigger, set up from the actor's
 * model and special-move state, and disarms it when the window ends through CustomDeactivate.
 */
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Network;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{
    public class DefensiveDribble : Dribble
    {
        public TriggerBasedMechanic TriggerMechanic;
        public float EffectDuration;

        protected override void CustomActivate()
        {
            base.CustomActivate();
            
            // The trigger is armed only offline or on the local actor's copy in an online game, so
            // remote copies never run it.
            if (!NetworkManager.IsInGame || (NetworkManager.IsInGame && Actor.IsLocal))
            {
                StunTrigger trigger = TriggerMechanic.EffectTrigger.GetComponent<StunTrigger>();
                trigger.StunActionType = StunVulnerability.GetDribbleAction(Actor.Model, Actor.IsSpecialMoveActive);
                trigger.EffectDuration = EffectDuration;
                TriggerMechanic.Execute(false);
            }
        }

        protected override void CustomDeactivate()
        {
            base.CustomDeactivate();
            TriggerMechanic.Finish();
        }
    }
}
