/*
 * Grants a fiery ball action success for every PossessionDuration seconds a team holds possession
 * while the match timer runs. When the other team takes the ball, the countdown restarts. A shot
 * pauses counting until an owner is set again. A fiery level increase can optionally restart the
 * countdown.
 */
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class PossessionFieryBallAction : FieryBallAction
    {
        [Affix(" (s)")]
        public float PossessionDuration = 7f;
        public bool ResetCountOnLevelShiftUp;

        private bool m_enabled;
        private float m_counter;
        private FieldSide m_lastTeam;

        private void OnEnable()
        {
            // Counting stays off until an owner is set after enabling.
            m_enabled = false;
            Signals.Gameplay.OnShootBall.AddListener(OnShoot);
            Signals.Gameplay.OnBallOwnerSet.AddListener(OnBallOwnerSet);
            Signals.Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnShootBall.RemoveListener(OnShoot);
            Signals.Gameplay.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
            Signals.Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
        }

        private void Update()
        {
            // Counting needs three things: an owner seen since a shot or since enabling, a running
            // match timer and a known team.
            if (!m_enabled || !MatchController.MatchTimerRunning || m_lastTeam == FieldSide.Undefined)
            {
                return;
            }

            UpdateCounter();
        }

        private void UpdateCounter()
        {
            m_counter -= Time.deltaTime;
            if (m_counter < 0f)
            {
                OnActionSuccess(FieldSide.Undefined);
                // The overshoot carries over. With a duration of 7 and the counter at -0.05, the
                // next period starts at 6.95, so repeated successes do not drift.
                ResetCounter(-m_counter);
            }
        }

        private void ResetCounter(float p_headstart = 0f)
        {
            m_counter = PossessionDuration - p_headstart;
        }

        private void OnBallOwnerSet(BallOwner p_owner, bool p_ignored)
        {
            // A null owner (loose ball) changes nothing, so the countdown keeps running through a
            // loose ball until a shot stops it.
            if (p_owner != null)
            {
                m_enabled = true;
                // Resets the counter when the other team gets the ball
                if (p_owner.Team != m_lastTeam)
                {
                    // If the same team regains the ball after a shot, the existing countdown
                    // resumes instead of restarting.
                    m_lastTeam = p_owner.Team;
                    ResetCounter(0f);
                }
            }
        }

        private void OnShoot(BallOwner p_owner, Vector3 p_velocity, bool p_isPerfect, bool p_isChipShot)
        {
            m_enabled = false;
        }

        private void HandleFieryLevelIncrease(StarBallEventType p_eventType, FieldSide p_team)
        {
            if (ResetCountOnLevelShiftUp)
            {
                ResetCounter(0f);
            }
        }
    }
}
