/*
 * Briefly freezes game time as feedback for scene triggers. While enabled, the manager picks the
 * matching entry with the longest freeze. The static DoFreezeTime then runs FreezeRoutine through
 * CoroutineTools: it waits, sets timeScale to zero, holds for the freeze measured in unscaled
 * time, optionally ramps back up, and finally restores the saved scale. The saved scale and the
 * running routine are static, so at most one freeze runs at a time across all instances.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Signals;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Environment
{
    public class TimeFreezeFeedbackManager : MonoBehaviour
    {
        [System.Serializable]
        public class FeedbackEntry
        {
            public SceneTrigger Trigger;
            public float StartDelayInMsec;
            public float FreezeTimeInMsec;
            public bool AffectTimeScaleAfterFreeze;
            public float TimeScaleAfterFreeze;
            public float TimeToRestoreTimescaleInMsec;
        }
        
        private static float m_previousTimeScale;

        public List<FeedbackEntry> Feedbacks = new List<FeedbackEntry>();

        private static CoroutineTools.CoroutineProxy m_currentRoutine = null;

        private void OnEnable()
        {
            Branevia.SuperstarSoccer.Signals.Environment.OnSceneTrigger.AddListener(HandleSceneTrigger);
        }
        
        private void OnDisable()
        {
            Branevia.SuperstarSoccer.Signals.Environment.OnSceneTrigger.RemoveListener(HandleSceneTrigger);
        }

        private void HandleSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            int selectedIndex = -1;

            for (int i = 0; i < Feedbacks.Count; i++)
            {
                if (Feedbacks[i].Trigger == p_trigger)
                {
                    // Ties keep the earlier entry, because only a strictly longer freeze replaces
                    // the current pick.
                    if (selectedIndex == -1 || Feedbacks[i].FreezeTimeInMsec > Feedbacks[selectedIndex].FreezeTimeInMsec)
                    {
                        selectedIndex = i;
                    }
                }
            }

            if (selectedIndex != -1)
            {
                DoFreezeTime(Feedbacks[selectedIndex]);
            }
        }

        private static IEnumerator FreezeRoutine(FeedbackEntry p_info)
        {
            m_previousTimeScale = Time.timeScale;
            // WaitForSeconds counts scaled time, so the start delay stretches under a slowed
            // scale; 100 ms at timeScale 0.5 takes 200 ms of real time.
            yield return new WaitForSeconds(0.001f * p_info.StartDelayInMsec);

            Time.timeScale = 0;

            float elapsed = 0;
            while (elapsed < p_info.FreezeTimeInMsec)
            {
                yield return null;
                // Unscaled delta is used because scaled delta is zero while timeScale is 0.
                elapsed += Time.unscaledDeltaTime * 1000;
            }

            if (p_info.AffectTimeScaleAfterFreeze)
            {
                elapsed = 0;
                while (elapsed < p_info.TimeToRestoreTimescaleInMsec)
                {
                    elapsed += Time.unscaledDeltaTime * 1000;

                    float factor = elapsed / p_info.TimeToRestoreTimescaleInMsec;
                    // Ramps from TimeScaleAfterFreeze back to the saved scale. Example: from 0.2
                    // to 1 over 500 ms gives 0.6 at 250 ms. A zero duration skips the loop
                    // entirely.
                    Time.timeScale = Mathf.Lerp(p_info.TimeScaleAfterFreeze, m_previousTimeScale, factor);

                    yield return null;
                }
            }
            Time.timeScale = m_previousTimeScale;
        }

        public static void DoFreezeTime(FeedbackEntry p_info)
        {
            if (m_currentRoutine != null)
            {
                // Restores the scale before stopping, because a routine cut short never reaches
                // its own final restore; the new routine then saves this restored value.
                Time.timeScale = m_previousTimeScale;
                m_currentRoutine.StopCoroutine();
            }
            m_currentRoutine = CoroutineTools.Invoke(FreezeRoutine(p_info));
        }
    }
}
