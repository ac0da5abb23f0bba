/*
 * Filters a sound event dispatcher through a set of allowed group names. Each play override passes
 * the call to the base dispatcher only when its name is in the set, so with an empty set every
 * sound is dropped.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    public class DummySoundEventDispatcher : SoundEventDispatcher
    {
        /// <summary>
        /// Because this is a HashSet, adding a name twice, or removing a name that was never added,
        /// changes nothing.
        /// </summary>
        private HashSet<string> m_allowedSounds = new HashSet<string>();

        public void AddAllowedSound(string p_sound)
        {
            m_allowedSounds.Add(p_sound);
        }

        public void RemoveAllowedSound(string p_sound)
        {
            m_allowedSounds.Remove(p_sound);
        }

        /// <summary>
        /// Plain play calls check p_groupName directly against the allowed set.
        /// </summary>
        public override void PlaySound2D(string p_groupName)
        {
            if (m_allowedSounds.Contains(p_groupName))
            {
                base.PlaySound2D(p_groupName);
            }
        }

        public override void PlaySound3D(string p_groupName)
        {
            if (m_allowedSounds.Contains(p_groupName))
            {
                base.PlaySound3D(p_groupName);
            }
        }

        public override void PlaySound3DAttached(string p_groupName)
        {
            if (m_allowedSounds.Contains(p_groupName))
            {
                base.PlaySound3DAttached(p_groupName);
            }
        }

        public override void PlaySound3DCondition(AnimationEvent p_eventData)
        {
            // Animation-event variants use the event's stringParameter as the group name to check.
            if (m_allowedSounds.Contains(p_eventData.stringParameter))
            {
                base.PlaySound3DCondition(p_eventData);
            }
        }

        public override void PlaySound3DConditionAttached(AnimationEvent p_eventData)
        {
            if (m_allowedSounds.Contains(p_eventData.stringParameter))
            {
                base.PlaySound3DConditionAttached(p_eventData);
            }
        }
    }
}
