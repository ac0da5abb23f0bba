/*
 * Measures how long a charge has been building, adding each frame's Time.deltaTime in Update while
 * charging and capping at the maximum passed to StartCharging. On the frame the count first passes
 * that maximum it is clamped to it and the OnMaxCharge gameplay signal is dispatched. StopCharging
 * freezes the count so it can still be read afterwards; Reset clears both the count and the
 * maximum.
 */
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Input
{
    public class InputCharger : MonoBehaviour
    {
        #region Private Fields
        private float m_chargeTime;
        private float m_maxChargeValue;
        #endregion

        #region Public Properties
        public bool IsCharging { get; private set; }
        /// <summary>
        /// Reads as 0 after Reset, because Reset sets the maximum to zero.
        /// </summary>
        public float CurrentChargeTime { get { return m_maxChargeValue != 0 ? m_chargeTime : 0; } }
        public float CurrentChargeNormalized { get { return CurrentChargeTime / m_maxChargeValue; } }
        public bool HasCharge { get { return m_chargeTime > 0; } }
        public bool IsMaxCharged { get { return CurrentChargeNormalized >= 1; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Restarts the count from zero. The maximum is compared against summed Time.deltaTime
        /// values, so it is in seconds.
        /// </summary>
        public void StartCharging (float p_maxChargeValue)
        {
            DebugMessenger.LogParams<InputCharger, float>("StartCharging {0}", this, p_maxChargeValue);
            IsCharging = true;
            m_chargeTime = 0;
            m_maxChargeValue = p_maxChargeValue;
        }

        public void Reset ()
        {
            DebugMessenger.Log<InputCharger>("Reset", this);
            IsCharging = false;
            m_chargeTime = 0;
            m_maxChargeValue = 0;
        }

        /// <summary>
        /// Leaves the count and maximum untouched, so HasCharge and CurrentChargeNormalized still
        /// report the charge reached at release.
        /// </summary>
        public void StopCharging ()
        {
            DebugMessenger.Log<InputCharger>("StopCharging", this);
            IsCharging = false;
        }
        #endregion

        #region MonoBehaviour
        void Update ()
        {
            // While charging, increment charge time until max has been reached
            if (IsCharging)
            {
                // Once the count has been clamped to the maximum, this check stops further adding
                // and further dispatches. Example: with a maximum of 1.0 and 0.3 s frames, the
                // count goes 0.3, 0.6, 0.9, then 1.2, which is clamped to 1.0 and fires
                // OnMaxCharge.
                if (!IsMaxCharged)
                {
                    DebugMessenger.LogParams<InputCharger, float, float>(
                        "CurrentChargeTime={0} CurrentChargeNormalized={1}",
                        this,
                        CurrentChargeTime,
                        CurrentChargeNormalized
                    );
                    m_chargeTime += Time.deltaTime;
                    if (m_chargeTime > m_maxChargeValue)
                    {
                        // Clamp value to 100%
                        m_chargeTime = m_maxChargeValue;
                        // ON MAX CHARGE ACHIEVED!
                        Signals.Gameplay.OnMaxCharge.Dispatch();
                    }
                }
            }
        }
        #endregion
    }
}
