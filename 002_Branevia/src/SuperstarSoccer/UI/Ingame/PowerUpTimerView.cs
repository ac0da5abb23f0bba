/*
 * Drives the in-game HUD for the star ball and for timed power-ups. Fiery-level increases switch
 * the star ball icon on and decreases switch it off, while its fill eases toward
 * FieryBallSystem.NormalizedDuration each frame. Each power-up entry counts down its own remaining
 * time. A collect signal restarts every entry of that type, and only the running entry with the
 * least time left is shown. Start and a paused match timer reset both displays.
 */
using System;
using System.Collections.Generic;

using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame
{
    public class PowerUpTimerView : MonoBehaviour
    {
        private const string m_starballActiveBoolParam = "Active";

        [Header("Star Ball")]
        public Animator StarballAnimator;
        /// <summary>
        /// Fill image for the star ball. Once the fill reaches 0, per-frame easing stops until a
        /// level increase or StopStarball sets it again.
        /// </summary>
        public Image StarballTimer;

        [Header("Power Ups")]
        public List<PowerUpIconHelper> PowerUpIconList = new List<PowerUpIconHelper>();

        private void OnEnable()
        {
            Signals.Gameplay.OnPowerUpBegin.AddListener(HandlePowerUpCollected);
            Signals.Gameplay.OnFieryLevelIncrease.AddListener(HandleFieryLevelIncrease);
            Signals.Gameplay.OnFieryLevelDecrease.AddListener(HandleFieryLevelDecrease);
            
            Signals.Environment.OnSceneTrigger.AddListener(OnSceneTrigger);
        }

        private void OnDisable()
        {
            Signals.Gameplay.OnPowerUpBegin.RemoveListener(HandlePowerUpCollected);
            Signals.Gameplay.OnFieryLevelIncrease.RemoveListener(HandleFieryLevelIncrease);
            Signals.Gameplay.OnFieryLevelDecrease.RemoveListener(HandleFieryLevelDecrease);
            
            Signals.Environment.OnSceneTrigger.RemoveListener(OnSceneTrigger);
        }

        private void OnSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            switch(p_trigger)
            {
                case SceneTrigger.MatchTimerPaused: //stop energy and powerup when timer pause
                {
                    StopStarball();
                    StopPowerUps();
                }
                    break;
            }
        }

        private void Start()
        {
            // The HUD starts with the star ball off and every entry expired at -1, so nothing
            // shows before the first collect.
            StopStarball();
            StopPowerUps();            
        }

        private void Update()
        {
            UpdateStarBall();
            UpdatePowerUps();
        }

        #region PowerUp Sockets
        private void UpdateStarBall()
        {
            // Easing runs only while the fill is above 0. For example, with fill 1, target 0.5 and
            // deltaTime 0.02, the step is 0.06, giving 0.94 this frame; MoveTowards never
            // overshoots the target.
            if (StarballTimer.fillAmount > 0)
            {
                StarballTimer.fillAmount = Mathf.MoveTowards(StarballTimer.fillAmount, FieryBallSystem.NormalizedDuration, 3f * Time.deltaTime);
            }
        }

        private void UpdatePowerUps()
        {
            // Despite their names, these two track the smallest positive remaining time. Starting
            // at float.MaxValue lets the first running entry win.
            int longestPowerUpIdx = -1;
            float longestDuration = float.MaxValue;

            PowerUpIconHelper h;
            for (int i = 0; i < PowerUpIconList.Count; ++i)
            {
                h = PowerUpIconList[i];

                //update each power up duration and find the running one that ends first
                h.RemainingDuration -= Time.deltaTime;

                // Expired entries never qualify, including the -1 set by StopPowerUps. For
                // example, with remaining times 3, 1.5 and -1, index 0 is taken first and then
                // replaced by index 1.
                if (h.RemainingDuration > 0 && h.RemainingDuration < longestDuration)
                {
                    longestDuration = h.RemainingDuration;
                    longestPowerUpIdx = i;
                    // The clamp keeps the fill between 0 and 1.
                    h.PowerUpTimer.fillAmount = Mathf.Clamp01(PowerUpIconList[i].NormalizedDuration);
                }
            }

            // show only the selected powerup timer
            for (int i = 0; i < PowerUpIconList.Count; ++i)
            {
                // With no running entry the index stays -1, and every icon is hidden.
                PowerUpIconList[i].PowerUpGO.SetActive(longestPowerUpIdx == i);
            }
        }
        
        private void StopStarball()
        {
            StarballAnimator.SetBool(m_starballActiveBoolParam, false);
            // The fill still mirrors the system's current value while the icon is switched off.
            StarballTimer.fillAmount = FieryBallSystem.NormalizedDuration;
        }

        private void StopPowerUps()
        {
            for (int i = 0; i < PowerUpIconList.Count; ++i)
            {
                PowerUpIconList[i].PowerUpGO.SetActive(false);
                // -1 marks the entry as expired, so UpdatePowerUps skips it.
                PowerUpIconList[i].RemainingDuration = -1f;
            }
        }
        #endregion

        #region HANDLE SIGNALS
        private void HandlePowerUpCollected(CharacterActor p_actor, PowerUp.PowerUpTypes p_type, float p_duration)
        {
            PowerUpIconHelper h;
            for (int i = 0; i < PowerUpIconList.Count; ++i)
            {
                h = PowerUpIconList[i];
                // Every entry of the collected type is restarted. A type with no matching entry
                // changes nothing.
                if (h.PowerUpType == p_type)
                {
                    h.StartingDuration = p_duration;
                    // Starting and remaining times are equal, so NormalizedDuration begins at 1,
                    // matching the full fill.
                    h.RemainingDuration = p_duration;
                    h.PowerUpTimer.fillAmount = 1f;
                }
            }
        }

        private void HandleFieryLevelIncrease(Gameplay.FieryBall.StarBallEventType p_eventType, FieldSide p_side)
        {
            // The signal's arguments are not used; any increase shows the icon and snaps the fill.
            StarballAnimator.SetBool(m_starballActiveBoolParam, true);
            StarballTimer.fillAmount = FieryBallSystem.NormalizedDuration;
        }

        private void HandleFieryLevelDecrease()
        {
            StarballAnimator.SetBool(m_starballActiveBoolParam, false);
        }
        #endregion

        [Serializable]
        public class PowerUpIconHelper
        {
            public GameObject PowerUpGO;
            public Image PowerUpTimer;

            public PowerUp.PowerUpTypes PowerUpType = PowerUp.PowerUpTypes.UNKNOWN;

            /// <summary>
            /// Fraction of time left: 2.5 seconds of 10 gives 0.25. A starting duration of 0.001 or
            /// less returns 0 rather than dividing by a near-zero value. The result goes negative
            /// once the remaining time runs out.
            /// </summary>
            public float NormalizedDuration
            {
                get
                {
                    return StartingDuration > 0.001f ? RemainingDuration/StartingDuration : 0f;
                }
            }

            public float RemainingDuration { get; set; }
            public float StartingDuration { get; set; }
        }
    }
}
