/*
 * Receives animation events and plays sound groups through DoctorAudio, either 2D, at the object's
 * position, or attached to its transform. The conditional variants read a condition id from the
 * event's intParameter and the group name from its stringParameter. They ask registered listeners
 * whether to play.
 */
using Branevia.Sound;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    public class SoundEventDispatcher : MonoBehaviour
    {
        public delegate bool EvaluateConditionListener(int p_condition, out bool p_value);

        private List<EvaluateConditionListener> m_conditionListeners = new List<EvaluateConditionListener>();

        public void AddConditionListener(EvaluateConditionListener p_listener)
        {
            m_conditionListeners.Add(p_listener);
        }

        public void RemoveConditionListener(EvaluateConditionListener p_listener)
        {
            m_conditionListeners.Remove(p_listener);
        }

        /// <summary>
        /// Listeners are asked in registration order, and the first that returns true supplies the
        /// answer. If none handles the id, the sound does not play.
        /// </summary>
        private bool EvaluateCondition(int p_condition)
        {
            for (int i = 0; i < m_conditionListeners.Count; ++i)
            {
                bool value;
                if (m_conditionListeners[i](p_condition, out value))
                {
                    return value;
                }
            }
            return false;
        }

        public virtual void PlaySound2D(string p_groupName)
        {
            DoctorAudio.Play(p_groupName);
        }

        public virtual void PlaySound3DCondition(AnimationEvent p_eventData)
        {
            if (EvaluateCondition(p_eventData.intParameter))
            {
                PlaySound3D(p_eventData.stringParameter);
            }
        }

        /// <summary>
        /// Passes the position at the moment of the call, so the sound is not tied to later
        /// movement, unlike PlaySound3DAttached.
        /// </summary>
        public virtual void PlaySound3D(string p_groupName)
        {
            DoctorAudio.Play(p_groupName, transform.position, false);
        }

        public virtual void PlaySound3DConditionAttached(AnimationEvent p_eventData)
        {
            if (EvaluateCondition(p_eventData.intParameter))
            {
                PlaySound3DAttached(p_eventData.stringParameter);
            }
        }

        public virtual void PlaySound3DAttached(string p_groupName)
        {
            DoctorAudio.Play(p_groupName, transform, false);
        }
    }
}
