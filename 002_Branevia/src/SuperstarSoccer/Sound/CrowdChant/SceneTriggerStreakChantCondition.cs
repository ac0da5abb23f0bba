/*
 * Counts how often one scene trigger fires for the same field side within a sliding time window,
 * and asks for that side's chant once the count reaches TriggerStreak.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Environment;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound.CrowdChant
{
    public class SceneTriggerStreakChantCondition : BaseChantCondition
    {
        public SceneTrigger Trigger;

        public List<SceneTrigger> ResetTriggers = new List<SceneTrigger>();

        public int TriggerStreak = 3;
        public float TimeLimit = 30;
        public bool ResetIfTriggered = true;

        /// <summary>
        /// Stores the last triggered time
        /// </summary>
        private List<float> m_triggerTime = new List<float>(5);
        private FieldSide m_lastTriggerSide;

        private void OnEnable()
        {
            Signals.Environment.OnSceneTrigger.AddListener(OnSceneTrigger);
        }

        private void OnDisable()
        {
            Signals.Environment.OnSceneTrigger.RemoveListener(OnSceneTrigger);
        }

        private void OnSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            if (p_trigger != Trigger)
            {
                // A listed reset trigger empties the history; any other trigger is ignored.
                if (ResetTriggers.Contains(p_trigger))
                    m_triggerTime.Clear();
                // Trigger that should reset memory is triggered
                return;
            }

            // A trigger from the other side starts a new streak.
            if (m_lastTriggerSide != p_data.FieldSide)
            {
                m_triggerTime.Clear();
                m_lastTriggerSide = p_data.FieldSide;
            }

            var currentTime = MatchController.ElapsedTime;
            // With TimeLimit 30 and TriggerStreak 3, hits at 10, 25 and 38 all stay (10 + 30 is
            // not below 38) and start a chant. Hits at 5, 20 and 40 drop the 5 and stop at two.
            m_triggerTime.RemoveAll((time) => time + TimeLimit < currentTime);
            m_triggerTime.Add(currentTime);

            if (m_triggerTime.Count >= TriggerStreak)
            {
                var activated = StartChanting(m_lastTriggerSide);
                // StartChanting returns true for either side even during its cooldown, so the
                // history is also cleared when no chant actually plays.
                if (activated && ResetIfTriggered) m_triggerTime.Clear();
            }
        }
    }
}
