/*
 * Reports success through the base action whenever a perfect shot status signal names an owner
 * whose character role is in RoleList. The team passed is always Undefined.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class PerfectShotFieryBallAction : FieryBallAction
    {
        public List<CharacterRole> RoleList;

        private void OnEnable()
        {
            Signals.Gameplay.OnPerfectShotStatus.AddListener(OnShoot);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnPerfectShotStatus.RemoveListener(OnShoot);
        }

        private void OnShoot(BallOwner p_owner)
        {
            // If RoleList is empty, no shot ever counts.
            if (RoleList.Contains(CharacterInfoFacade.GetCharacterRole(p_owner.Actor.Model)))
            {
                OnActionSuccess(FieldSide.Undefined);
            }
        }
    }
}
