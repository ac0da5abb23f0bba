/*
 * Copies tuning values set in the Inspector into every SpecialMoveBar on this object or its
 * children at Start, overwriting the bars' hidden and non-serialized fields. Awake runs before
 * Start, so the bars have already registered themselves and run Reset before these values arrive.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Actor;

namespace Branevia.SuperstarSoccer.Gameplay.Mechanics.SpecialMoves
{
    public class SpecialMoveBarBalance : MonoBehaviour
    {
        /// <summary>
        /// The offensive and defensive groups only arrange the Inspector; each bar adds these
        /// values per event after applying the captain multiplier.
        /// </summary>
        [Header("Offensive Moves")]
        public float OnPassSuccessValue;
        public float OnShootFailedValue;
        public float OnGoalScoredValue;
        public float OnTackledValue;
        public float OnDribbleSuccessValue;

        [Header("Defensive Moves")]
        public float OnDefenseSuccessValue;
        public float OnGoalSufferedValue;
        public float OnTackleSuccessValue;

        [Header("Power Up")]
        public float OnSpecialMoveBarBonusPowerUpValue;

        [Header("Resets on Goal")]
        public bool ResetsOnGoalDuringSpecial;

        [Header("Sprint")]
        public float SprintRemoveAmountPerSecond = 0.2f;

        [Header("Special Reminder")]
        public float SpecialReadyNotificationInterval = 15f;
        public float NotificationChance = 1f;

        // Use this for initialization
        void Start()
        {
            // GetComponentsInChildren includes this object's own components and, by default, only
            // active ones.
            SpecialMoveBar[] bars = GetComponentsInChildren<SpecialMoveBar>();
            for(int i = 0; i < bars.Length; i++)
            {
                SpecialMoveBar bar = bars[i];
                bar.OnPassSuccessValue = OnPassSuccessValue;
                bar.OnDefenseSuccessValue = OnDefenseSuccessValue;
                bar.OnShootFailedValue = OnShootFailedValue;
                bar.OnGoalScoredValue = OnGoalScoredValue;
                bar.OnGoalSufferedValue = OnGoalSufferedValue;
                bar.OnTackleSuccessValue = OnTackleSuccessValue;
                bar.OnTackledValue = OnTackledValue;
                bar.OnDribbleSuccessValue = OnDribbleSuccessValue;
                bar.OnSpecialMoveBarBonusPowerUpValue = OnSpecialMoveBarBonusPowerUpValue;
                bar.ResetsOnGoalDuringSpecial = ResetsOnGoalDuringSpecial;
                bar.SpecialReadyNotificationInterval = SpecialReadyNotificationInterval;
                bar.NotificationChance = NotificationChance;
                bar.SprintRemoveAmountPerSecond = SprintRemoveAmountPerSecond;
            }
        }
    }
}
