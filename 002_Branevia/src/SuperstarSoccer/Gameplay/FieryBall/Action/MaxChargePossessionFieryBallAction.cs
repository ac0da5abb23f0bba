/*
 * Raises the fiery ball level when a ball owner holds a maximum charge of the configured kind for
 * PossessionDuration seconds. OnMaxCharge starts a countdown for the current owner if their action
 * matches ChargeType. Update then advances it only while the match timer runs, publishing progress
 * per team to GameDataRepository. Stopping the charge or any change of ball owner disables the
 * countdown.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using GameplaySignals = Branevia.SuperstarSoccer.Signals.Gameplay;

namespace Branevia.SuperstarSoccer.Gameplay.FieryBall.Action
{
    public class MaxChargePossessionFieryBallAction : FieryBallAction
    {
        public CharacterAction ChargeType;
        [Affix(" (s)", false)]
        public float PossessionDuration = 7.0f;

        private bool m_enabled;
        private float m_counter;
        /// <summary>
        /// Owner the countdown belongs to; a different owner reported by OnBallOwnerSet cancels it.
        /// </summary>
        private BallOwner m_currentOwner;
        /// <summary>
        /// Limits success to one per countdown, while the cooldown reset below repeats every frame
        /// after expiry until the countdown is disabled.
        /// </summary>
        private bool m_activated;

        #region Unity Methods

        private void OnEnable()
        {
            Reset();
            GameplaySignals.OnMaxCharge.AddListener(OnMaxCharge);
            GameplaySignals.OnStopCharging.AddListener(OnStopCharging);
            GameplaySignals.OnBallOwnerSet.AddListener(OnBallOwnerSet);
        }

        private void OnDisable()
        {
            GameplaySignals.OnMaxCharge.RemoveListener(OnMaxCharge);
            GameplaySignals.OnStopCharging.RemoveListener(OnStopCharging);
            GameplaySignals.OnBallOwnerSet.RemoveListener(OnBallOwnerSet);
        }

        private void Reset()
        {
            m_enabled = false;
            m_currentOwner = null;
            m_activated = false;
        }

        private void Update()
        {
            if (!m_enabled || !MatchController.MatchTimerRunning)
                return;

            UpdateCounter();
        }

        #endregion // Unity Methods

        private void UpdateCounter()
        {
            m_counter -= Time.deltaTime;

            // Progress from 0 to 1: with PossessionDuration 7 and 3.5 s remaining, it is 0.5.
            float l_launchTimer = (PossessionDuration - m_counter) / PossessionDuration;

            // The left side writes the player 1 value, and any other side writes the player 2
            // value.
            if (m_currentOwner.Team == FieldSide.Left)
            {
                GameDataRepository.SetData(GameDataType.MaxChargeAmountPlayer1, l_launchTimer);
            }
            else
            {
                GameDataRepository.SetData(GameDataType.MaxChargeAmountPlayer2, l_launchTimer);
            }

            if (m_counter < 0)
            {
                if (!m_activated)
                {
                    m_activated = true;
                    OnActionSuccess();
                }

                FieryBallSystem.ResetCooldownTimer();
            }
        }

        private void ResetCounter(float p_headstart = 0f)
        {
            m_counter = PossessionDuration - p_headstart;
        }

        private void OnBallOwnerSet(BallOwner p_owner, bool p_networkEvent)
        {
            if (m_currentOwner != p_owner)
            {
                Reset();
            }
        }

        private void OnMaxCharge()
        {
            if (Ball.Instance.Owner != null && Ball.Instance.Owner.Actor.CurrentAction == ChargeType)
            {
                m_enabled = true;
                m_currentOwner = Ball.Instance.Owner;
                ResetCounter(0f);
            }
        }

        private void OnStopCharging(BallOwner p_owner)
        {
            Reset();
        }
    }
}
