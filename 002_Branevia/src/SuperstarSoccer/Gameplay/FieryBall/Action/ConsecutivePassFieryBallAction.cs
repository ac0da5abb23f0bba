/*
 * Raises the fiery ball level when one team strings together a set number of passes. PassPhase
 * decides whether a pass counts when it begins or when it succeeds, and None counts nothing. In
 * every mode, ball-owner changes and shots are tracked too. The count resets when possession moves
 * to the other team, on a shot, and in End mode on an aborted pass. It also restarts from zero
 * after each success, so ten passes with Passes at 5 trigger twice.
 */
using UnityEngine;

using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Match;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class ConsecutivePassFieryBallAction : FieryBallAction
    {
        public enum EPassPhase
        {
            None,
            Start,
            End,
        }

        /// <summary>
        /// Must stay unchanged while enabled, because OnDisable removes the listeners chosen by its
        /// current value.
        /// </summary>
        public EPassPhase PassPhase = EPassPhase.End;
        public int Passes = 5;
        /// <summary>
        /// Start mode checks whether the pass target is a goalkeeper; End mode checks the ball's
        /// previous owner.
        /// </summary>
        public bool IgnoreGoalkeeper = true;

        private int m_passCount;
        private FieldSide m_lastTeam;

        #region Unity Methods

        private void OnEnable()
        {
            m_passCount = 0;
            m_lastTeam = FieldSide.Undefined;

            switch (PassPhase)
            {
                case EPassPhase.Start:
                    GameplaySignals.OnPassActionBegin.AddListener(OnPassStarted);
                    break;
                case EPassPhase.End:
                    GameplaySignals.OnPassSuccess.AddListener(OnPassSuccess);
                    GameplaySignals.OnPassActionAbort.AddListener(OnPassAborted);
                    break;
                default:
                    break;
            }

            GameplaySignals.OnBallOwnerSet.AddListener(OnBallOwnerSet);
            GameplaySignals.OnShootBall.AddListener(OnShoot);
        }

        private void OnDisable()
        {
            switch (PassPhase)
            {
                case EPassPhase.Start:
                    GameplaySignals.OnPassActionBegin.RemoveListener(OnPassStarted);
                    break;
                case EPassPhase.End:
                    GameplaySignals.OnPassSuccess.RemoveListener(OnPassSuccess);
                    GameplaySignals.OnPassActionAbort.RemoveListener(OnPassAborted);
                    break;
                default:
                    break;
            }

            GameplaySignals.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
            GameplaySignals.OnShootBall.RemoveListener(OnShoot);
        }

        #endregion // Unity Methods

        private void OnPassStarted(BallOwner p_agent, BallOwner p_target)
        {
            // A skipped pass neither counts nor resets the count.
            if (IgnoreGoalkeeper && p_target.Actor.IsGoalKeeper)
                return;

            // A pass for a different team than the one tracked only switches the tracked team and
            // starts again at zero.
            if (p_target.Team == m_lastTeam)
            {
                m_passCount++;
                if (m_passCount >= Passes)
                {
                    OnActionSuccess();
                    m_passCount = 0;
                }
            }
            else
            {
                m_lastTeam = p_target.Team;
                m_passCount = 0;
            }
        }

        private void OnPassSuccess(FieldSide p_side, BallOwner p_agent, BallOwner p_target)
        {
            if (IgnoreGoalkeeper && Ball.Instance.PreviousOwner.Actor.IsGoalKeeper)
                return;

            // Same counting as OnPassStarted, keyed on the side reported with the successful pass.
            if (p_side == m_lastTeam)
            {
                m_passCount++;
                if (m_passCount >= Passes)
                {
                    OnActionSuccess();
                    m_passCount = 0;
                }
            }
            else
            {
                m_lastTeam = p_side;
                m_passCount = 0;
            }
        }

        private void OnPassAborted()
        {
            m_passCount = 0;
        }

        private void OnShoot(BallOwner p_owner, Vector3 p_velocity, bool p_isPerfect, bool p_isChipShot)
        {
            m_passCount = 0;
        }

        private void OnBallOwnerSet(BallOwner p_owner, bool p_ignored)
        {
            if (p_owner != null)
            {
                // Only a change of team resets the count; the owner's team always becomes the
                // tracked team.
                if (p_owner.Team != m_lastTeam)
                    m_passCount = 0;
                m_lastTeam = p_owner.Team;
            }
        }
    }
}
