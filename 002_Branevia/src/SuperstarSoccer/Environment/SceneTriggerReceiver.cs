/*
 * Plays animator triggers in response to scene-trigger signals. Awake hashes every configured
 * trigger name once and checks whether the animator declares the side parameter. While enabled,
 * the component listens to the environment scene-trigger signal, and each matching entry fires one
 * randomly chosen trigger, setting the side bool first when it can. Entries flagged OnlyOnce are
 * skipped after their first firing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Match;
using Branevia.Utilities;

namespace Branevia.SuperstarSoccer.Environment
{
    [RequireComponent(typeof(Animator))]
    public class SceneTriggerReceiver : MonoBehaviour
    {
        private Animator m_animator;
        private bool m_hasRightSideParameter;
        private int m_isRightSideParameterId;

        public string IsRightSideParameterName = "IsRightSide";
        public List<TriggerEntry> TriggerList = new List<TriggerEntry>();

        private void Awake()
        {
            m_animator = GetComponent<Animator>();

            // Only records whether the side bool exists, so SetBool is called only on animators
            // that declare it.
            for (int j = 0; j < m_animator.parameterCount; j++)
            {
                if (m_animator.parameters[j].name == IsRightSideParameterName)
                {
                    m_hasRightSideParameter = true;
                }
            }

            m_isRightSideParameterId = Animator.StringToHash(IsRightSideParameterName);
            for (int i = 0; i < TriggerList.Count; i++)
            {
                // The hashed ID list is rebuilt here instead of being serialized, so
                // HandleSceneTrigger relies on Awake having already run.
                TriggerList[i].AnimatorTriggerIDs = new List<int>();
                for (int j = 0; j < TriggerList[i].AnimatorTriggers.Count; j++)
                {
                    TriggerList[i].AnimatorTriggerIDs.Add(Animator.StringToHash(TriggerList[i].AnimatorTriggers[j]));
                }
            }
        }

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
            for (int i = 0; i < TriggerList.Count; i++)
            {
                // Several entries may list the same scene trigger; each of them fires.
                if (TriggerList[i].SceneTrigger == p_trigger)
                {
                    // AlreadyTriggered is set on every firing but blocks repeats only when
                    // OnlyOnce is set; being non-serialized, it starts false for each new
                    // instance.
                    if (TriggerList[i].AlreadyTriggered && TriggerList[i].OnlyOnce)
                        continue;

                    var animTrigger = RandomTools.GetRandomItem(TriggerList[i].AnimatorTriggerIDs);
                    // An Undefined side leaves the bool at its previous value, so the trigger
                    // plays with whatever side was last set.
                    if (m_hasRightSideParameter && p_data.FieldSide != FieldSide.Undefined)
                    {
                        bool isRightSide = (p_data.FieldSide == FieldSide.Right);
                        m_animator.SetBool(m_isRightSideParameterId, isRightSide);
                    }
                    m_animator.SetTrigger(animTrigger);
                    TriggerList[i].AlreadyTriggered = true;
                }
            }
        }

        [System.Serializable]
        public class TriggerEntry
        {
            public SceneTrigger SceneTrigger;
            public bool OnlyOnce;
            public List<string> AnimatorTriggers;
            [NonSerialized]
            public List<int> AnimatorTriggerIDs;
            [NonSerialized]
            public bool AlreadyTriggered;
        }
    }
}
