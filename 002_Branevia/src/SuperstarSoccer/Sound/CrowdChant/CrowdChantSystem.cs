/*
 * Plays a crowd chant for a team captain, either at once or when a chosen scene trigger fires, and
 * keeps one chant and one pending request at a time. Chant conditions call the static PlayChant,
 * which stores the request on the live instance. StartChant then replaces any running coroutine,
 * so only the newest request goes on. After one frame the coroutine either extends the chant
 * already playing for that captain, or waits the delay, fades out the old chant and starts the new
 * one. Listed force-stop triggers fade the current chant out.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.Sound;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Environment;
using Branevia.SuperstarSoccer.Match;
using static Branevia.SuperstarSoccer.Signals.Environment;
using static Branevia.SuperstarSoccer.Signals.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound.CrowdChant
{
    public class CrowdChantSystem : MonoBehaviour
    {
        /// <summary>
        /// Avoid chanting for the smae instance for x sec
        /// </summary>
        public float MinimumChantDuration = 12;

        public List<SceneTrigger> ForceStopTriggers = new List<SceneTrigger>();

        private Coroutine m_currentCoroutine;
        private PlayingSound m_currentChant;
        private CharacterModel m_currentChantTarget = CharacterModel.None;

        private SceneTrigger m_chantTrigger;
        private CharacterModel m_chantTarget = CharacterModel.None;
        private float m_chantDelay;
        private float m_chantFadeIn;
        private float m_chantFadeOut;

        // Instance ==============

        private static CrowdChantSystem m_instance = null;
        /// <summary>
        /// Does nothing when no instance is awake; the instance is whichever one ran Awake last.
        /// </summary>
        public static void PlayChant(CharacterModel p_captain, SceneTrigger p_waitForTrigger, float p_delayBeforePlaying, float p_chantFadeInDuration, float p_chantFadeOutDuration)
        {
            if (m_instance != null)
            {
                m_instance.PlayChant_internal(p_captain, p_waitForTrigger, p_delayBeforePlaying, p_chantFadeInDuration, p_chantFadeOutDuration);
            }
        }

        // Unity ==============
        private void Awake()
        {
            m_instance = this;
        }

        private void OnDestroy()
        {
            if (m_instance == this)
                m_instance = null;
        }

        private void OnEnable()
        {
            Signals.Environment.OnSceneTrigger.AddListener(OnSceneTrigger);
        }

        private void OnDisable()
        {
            Signals.Environment.OnSceneTrigger.RemoveListener(OnSceneTrigger);
        }

        // ==============
        private void PlayChant_internal(CharacterModel p_captain, SceneTrigger p_waitForTrigger, float p_delayBeforePlaying, float p_chantFadeInDuration, float p_chantFadeOutDuration)
        {
            // The stored request is not cleared after it starts, so every later scene trigger
            // equal to m_chantTrigger starts the same captain's chant again.
            m_chantTarget = p_captain;
            m_chantTrigger = p_waitForTrigger;
            m_chantDelay = p_delayBeforePlaying;
            m_chantFadeIn = p_chantFadeInDuration;
            m_chantFadeOut = p_chantFadeOutDuration;

            if (p_waitForTrigger == SceneTrigger.None)
            {
                StartChant();
            }
        }

        private void OnSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            if (ForceStopTriggers.Contains(p_trigger))
            {
                // Force to stop previous chant
                m_currentChant.FadeOutAndStop(0.5f);
            }

            if (p_trigger == m_chantTrigger)
            {
                StartChant();
            }
        }

        private void StopCurrentChant()
        {
            if (m_currentChant.IsPlaying)
            {
                m_currentChant.FadeOutAndStop(0.5f);
            }
        }

        private void StartChant()
        {
            if (m_currentCoroutine != null)
            {
                // Cancelling the old coroutine drops a chant that is still waiting out its delay,
                // so two requests never both reach the play step.
                StopCoroutine(m_currentCoroutine);
            }
            m_currentCoroutine = StartCoroutine(StartChantCR(m_chantTarget, m_chantDelay, m_chantFadeIn, m_chantFadeOut));
        }

        /// <summary>
        /// Works on the values copied when StartChant ran; a new PlayChant that has a wait trigger
        /// updates the fields but not this run.
        /// </summary>
        private IEnumerator StartChantCR(CharacterModel p_chantTarget, float p_chantDelay, float p_fadeInDuration, float p_fadeOutDuration)
        {
            yield return null; // Wait for this frame to check for Trigger Scoring, Ex.: CrowdReaction

            // With MinimumChantDuration at 12, a repeat request for the captain already being
            // chanted just loops the current chant for another 12 seconds instead of restarting
            // it.
            if (m_currentChantTarget == p_chantTarget && m_currentChant.IsPlaying)
            {
                // Requested captain is the same as the current playing chant, extend the duration instead
                m_currentChant.LoopForDuration(MinimumChantDuration, false, p_fadeOutDuration);
            }
            else
            {
                // Play normal chant
                yield return new WaitForSeconds(p_chantDelay);

                StopCurrentChant();
                string chantSoundName = SoundNameFacade.Cheer.GetCaptainChant(p_chantTarget);
                // When the captain has no chant name nothing new plays, and the previous target
                // stays recorded.
                if (chantSoundName != null)
                {
                    m_currentChant = DoctorAudio.Play(chantSoundName, null, false);
                    m_currentChant.FadeIn(p_fadeInDuration);
                    m_currentChant.LoopForDuration(MinimumChantDuration, false, p_fadeOutDuration);
                    m_currentChantTarget = p_chantTarget;
                }
            }
        }
    }
}
