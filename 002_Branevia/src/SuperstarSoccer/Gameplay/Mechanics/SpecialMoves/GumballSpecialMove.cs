/*
 * A special move that, on execute, loads its override animator controllers and swaps the actor's
 * role-defensive dribble for its own instance, undoing both on finish. It also listens to the stun
 * signal and ends itself early when its own actor is stunned outside the intro phase.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Mechanics;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class GumballSpecialMove : SpecialMove
    {
        [Header("Gumball Config")]
        public AnimatorOverrideController SpecialAnimatorOverride;
        public AnimatorOverrideController SpecialHeadAnimatorOverride;
        public Dribble SpecialDribble;

        [Header("Gumball Mechanics")]
        public AnimatorOverrideMechanic AnimatorOverride;
        public CharacterMechanicOverride MechanicOverride;

        private Dribble m_dribbleInstance;

        protected override void Start()
        {
            base.Start();
            // The special dribble is instantiated once through the actor's mechanics and
            // initialized here, so its speeds are computed before any execute hands it to the
            // override.
            m_dribbleInstance = Actor.Mechanics.LoadMechanic(SpecialDribble.gameObject).GetComponent<Dribble>();
            m_dribbleInstance.Initialize();
        }

        protected override void CustomExecute()
        {
            base.CustomExecute();

            AnimatorOverride.OverrideController = SpecialAnimatorOverride;
            AnimatorOverride.GumballHeadOverrideController = SpecialHeadAnimatorOverride;
            AnimatorOverride.Execute(false);
            
            MechanicOverride.OverrideDribble = m_dribbleInstance;
            MechanicOverride.Execute(false);
        }

        void HandleStun(CharacterActor p_stunner, CharacterActor p_stunned, float p_duration, StunVulnerability.Actions pStunType)
        {
            if (IsRunning && p_stunned == Actor)
            {
                // A stun during the special move intro does not cancel it.
                if (Actor.CurrentAction != CharacterAction.SpecialMoveIntro)
                {
                    Finish();
                }
            }
        }
        
        protected override void Awake()
        {
            // The listener is added before base.Awake and removed in OnDestroy, pairing the
            // subscription with the component's lifetime.
            Signals.Gameplay.OnStun.AddListener(HandleStun);
            base.Awake();
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Signals.Gameplay.OnStun.RemoveListener(HandleStun);
        }

        protected override void CustomFinish()
        {
            AnimatorOverride.Finish();
            MechanicOverride.Finish();
            base.CustomFinish();
        }
    }
}
