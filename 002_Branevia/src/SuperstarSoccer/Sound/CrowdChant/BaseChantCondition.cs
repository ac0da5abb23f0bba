using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound.CrowdChant
{
    /// <summary>
    /// Hook it to containing objects holding important variables to tell whether a chant should be played or not
    /// </summary>
    public class BaseChantCondition : MonoBehaviour
    {
        /// <summary>
        /// Trigger to wait for before playing, set to null to cancel the wait
        /// </summary>
        public SceneTrigger TriggerBeforeChanting;

        public float DelayBeforeChanting;

        /// <summary>
        /// Minimum time between two chants
        /// </summary>
        public float ChantCooldown;

        public float FadeInDuration = 1.5f;

        public float FadeOutDuration = 3.0f;

        /// <summary>
        /// The last time captain's chant is played
        /// </summary>
        private float m_leftChantTime = -1f;
        private float m_rightChantTime = -1f;

        /// <summary>
        /// Used to play chant if playing is allowed
        /// </summary>
        public bool StartChanting(FieldSide p_side)
        {
            // Looked up before the switch, so it runs even for a side value that the switch then
            // rejects.
            CharacterModel teamCaptain = MatchController.GetTeamCaptain(p_side);
            switch (p_side)
            {
                case FieldSide.Left:
                    if (IsChantReady(m_leftChantTime))
                    {
                        m_leftChantTime = MatchController.ElapsedTime;
                        CrowdChantSystem.PlayChant(teamCaptain, TriggerBeforeChanting, DelayBeforeChanting, FadeInDuration, FadeOutDuration);
                    }
                    // Returns true for either side even during cooldown; the return value only
                    // reports that the side was valid.
                    return true;
                case FieldSide.Right:
                    if (IsChantReady(m_rightChantTime))
                    {
                        m_rightChantTime = MatchController.ElapsedTime;
                        CrowdChantSystem.PlayChant(teamCaptain, TriggerBeforeChanting, DelayBeforeChanting, FadeInDuration, FadeOutDuration);
                    }
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Determine is a chant is ready to be played
        /// </summary>
        private bool IsChantReady(float p_updatedLastChantTime)
        {
            // Strictly after the cooldown: with a last chant at 10 s and ChantCooldown 20, the
            // next one is allowed only once ElapsedTime passes 30.
            return p_updatedLastChantTime < 0 || ((p_updatedLastChantTime + ChantCooldown) < MatchController.ElapsedTime);
        }
    }
}
