/*
 * Swaps the actor's animator override controllers for the duration of the mechanic, capturing the
 * ones in place on execute and loading them back on finish.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class AnimatorOverrideMechanic : BaseMechanic
    {
        public AnimatorOverrideController OverrideController { get; set; }
        public AnimatorOverrideController GumballHeadOverrideController { get; set; }

        private AnimatorOverrideController m_originalAnimatorController;
        private AnimatorOverrideController m_originalGumballHeadAnimatorController;

        protected override void CustomExecute()
        {
            // The first target animator holds the body controller and a second one, when present,
            // the head controller; a runtime controller that is not an override controller is
            // stored as null by the cast.
            m_originalAnimatorController = Actor.PlayerAnimation.TargetAnimators[0].runtimeAnimatorController as AnimatorOverrideController;
            if (Actor.PlayerAnimation.TargetAnimators.Count > 1)
            {
                m_originalGumballHeadAnimatorController = Actor.PlayerAnimation.TargetAnimators[1].runtimeAnimatorController as AnimatorOverrideController;
            }
            
            Actor.PlayerAnimation.LoadAnimatorOverrideController(OverrideController, GumballHeadOverrideController);
        }

        protected override void CustomFinish()
        {
            // With no second animator the head field is not reassigned on execute, so it holds
            // null or the value from an earlier run.
            Actor.PlayerAnimation.LoadAnimatorOverrideController(m_originalAnimatorController, m_originalGumballHeadAnimatorController);
        }
    }
}
