/*
 * Raises the fiery ball level whenever a dribble succeeds for a character whose role is in
 * RoleList.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Characters;
using Branevia.SuperstarSoccer.Actor;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class DribbleFieryBallAction : FieryBallAction
    {
        /// <summary>
        /// Roles are looked up from the actor's model; with an empty list, no dribble ever counts.
        /// </summary>
        public List<CharacterRole> RoleList;

        #region Unity Methods

        private void OnEnable()
        {
            GameplaySignals.OnDribbleSuccess.AddListener(OnDribbleSuccess);
        }

        private void OnDisable()
        {
            GameplaySignals.OnDribbleSuccess.RemoveListener(OnDribbleSuccess);
        }

        #endregion // Unity Methods

        private void OnDribbleSuccess(CharacterActor p_actor)
        {
            if (RoleList.Contains(CharacterInfoFacade.GetCharacterRole(p_actor.Model)))
            {
                OnActionSuccess();
            }
        }
    }
}
