/*
 * Raises the fiery ball level for perfect-pass headers. One path fires when a pass begins toward a
 * target whose current action is HeadPass. The other fires just before a shot by an owner whose
 * current action is HeadStrike. Both paths also require the ball's perfect-pass flag.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Input;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class HeadStrikePerfectPassFieryBallAction : FieryBallAction
    {
        #region Unity Methods

        private void OnEnable()
        {
            GameplaySignals.OnPassActionBegin.AddListener(HandlePassActionBegin);
            GameplaySignals.OnBeforeShoot.AddListener(HandleBeforeShoot);
        }

        private void OnDisable()
        {
            GameplaySignals.OnPassActionBegin.RemoveListener(HandlePassActionBegin);
            GameplaySignals.OnBeforeShoot.RemoveListener(HandleBeforeShoot);
        }

        #endregion // Unity Methods

        private void HandlePassActionBegin(BallOwner p_agent, BallOwner p_target)
        {
            // Checks the receiver's action, not the passer's.
            if (p_target.Actor.CurrentAction == CharacterAction.HeadPass && Ball.Instance.IsPerfectPass)
            {
                OnActionSuccess();
            }
        }

        private void HandleBeforeShoot(BallOwner p_owner, bool p_isPerfect)
        {
            if (p_owner.Actor.CurrentAction == CharacterAction.HeadStrike && Ball.Instance.IsPerfectPass)
            {
                OnActionSuccess();
            }
        }
    }
}
