using Branevia.SuperstarSoccer.Actor;
using static Branevia.SuperstarSoccer.Signals.Gameplay;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics
{

    // Component to add to any Stun charics (Trigger collider son another game object, so that it doesn't collide with normal characters)
    public class StunTrigger : ActorComponent<CharacterActor>
    {
        public float EffectDuration;
        public bool AffectsHazards = false;
        public StunVulnerability.Actions StunActionType;

        //Only work if the StunTrigger is INSIDE a character prefab
        void OnTriggerEnter(Collider p_victimCollider)
        {
            CharacterActor p_victimActor = p_victimCollider.GetComponentInParent<CharacterActor>();
            if (p_victimActor != null && p_victimActor.Mechanics.StunMechanic.IsStunnableBy(Actor, StunActionType))
            {
                StunVulnerability.ResolveDribbleVsTackle(Actor, p_victimActor, StunActionType, EffectDuration);
            }
        }
    }
}
