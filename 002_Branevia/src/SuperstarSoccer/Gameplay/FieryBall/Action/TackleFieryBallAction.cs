/*
 * Reports success for the tackler's team when a tackle succeeds, provided the tackler's role is in
 * RoleList. When OnlyIfTargetWasCharging is set, the tackled character must also be charging at
 * that moment.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class TackleFieryBallAction : FieryBallAction
    {
        public List<CharacterRole> RoleList;
        public bool OnlyIfTargetWasCharging;

        private void OnEnable()
        {
            Signals.Gameplay.OnTackleSuccess.AddListener(OnTackleSuccess);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnTackleSuccess.RemoveListener(OnTackleSuccess);
        }

        private void OnTackleSuccess(CharacterActor p_tackler, CharacterActor p_tacklee)
        {
            if (RoleList.Contains(CharacterInfoFacade.GetCharacterRole(p_tackler.Model)))
            {
                // With the flag off, any successful tackle by a listed role counts.
                if (!OnlyIfTargetWasCharging || p_tacklee.IsCharging)
                {
                    OnActionSuccess(p_tackler.Team);
                }
            }
        }
    }
}
