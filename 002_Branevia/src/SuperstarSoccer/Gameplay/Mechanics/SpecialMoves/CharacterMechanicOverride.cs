/*
 * Temporarily replaces the actor's tackle, role-defensive and special-move mechanics with the
 * assigned overrides, saving each original it displaces on execute and writing it back on finish.
 * Only slots with a non-null override are replaced.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.AI;
using Branevia.SuperstarSoccer.Gameplay.Mechanics.Basic;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class CharacterMechanicOverride : BaseMechanic
    {
        public Tackle OverrideTackle { get; set; }
        public Dribble OverrideDribble { get; set; }
        public SpecialMove OverrideSpecialMove { get; set; }
         
        private Tackle m_originalTackle;
        private Dribble m_originalDribble;
        private SpecialMove m_originalSpecialMove;

        protected override void CustomExecute()
        {
            if (OverrideTackle != null)
            {
                m_originalTackle = Actor.Mechanics.TackleMechanic;
                Actor.Mechanics.TackleMechanic = OverrideTackle;
            }
            
            if (OverrideDribble != null)
            {
                m_originalDribble = Actor.Mechanics.RoleDefensiveMechanic;
                Actor.Mechanics.RoleDefensiveMechanic = OverrideDribble;
            }
            
            if (OverrideSpecialMove != null)
            {
                m_originalSpecialMove = Actor.Mechanics.SpecialMoveMechanic;
                Actor.Mechanics.SpecialMoveMechanic = OverrideSpecialMove;
            }
        }
        
        protected override void CustomFinish()
        {
            // Each restore is keyed on the saved original being non-null, and saved originals are
            // not cleared after restoring, so they persist into later runs.
            if (m_originalTackle != null)
            {
                Actor.Mechanics.TackleMechanic = m_originalTackle;
            }
            
            if (m_originalDribble != null)
            {
                Actor.Mechanics.RoleDefensiveMechanic = m_originalDribble;
            }
            
            if (m_originalSpecialMove != null)
            {
                Actor.Mechanics.SpecialMoveMechanic = m_originalSpecialMove;
            }
        }
    }
}
