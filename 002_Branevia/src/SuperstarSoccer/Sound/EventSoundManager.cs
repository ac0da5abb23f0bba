/*
 * Plays voice-over, crowd and audio-group sounds in response to scene triggers broadcast through
 * Signals.Environment.OnSceneTrigger. HandleSceneTrigger matches each incoming trigger against the
 * inspector-configured TriggeredSounds entries, starting those whose Trigger matches and stopping
 * those whose StopTrigger matches. A started entry first passes a chance and cooldown gate, then
 * its PolicyIfBusy decides whether it plays now, interrupts, waits in a queue drained by Update,
 * or is dropped. Playback goes through PlaySound, which starts at once or after a coroutine delay.
 * Every started sound is recorded in m_playingSounds so later triggers can stop it or compare
 * priorities against it.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Environment;
using Branevia.Sound;
using Branevia.SuperstarSoccer.Signals;
using Branevia.Utilities;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Sound
{
    public class EventSoundManager : MonoBehaviour
    {
        /// <summary>
        /// Unity stores serialized enum fields by their numeric value, so renumbering a member
        /// changes what existing CustomSounds lists select. InstantPlaySound treats None (0) as "no
        /// custom sound picked".
        /// </summary>
        public enum ECustomSound
        {
            None = 0,
            TackleSuccessVO = 20,
            TargetStunnedVO = 40,
            DribbleStartedVO = 50,
            KickVO = 90,
            SpecialMoveVO = 100,
            SpecialMoveHitVO = 101,
            CommemorationVO = 110,
            SpecialMoveActivateSFX = 500,
            SpecialMoveHitSFX = 501,
            SpecialMoveLoopSFX = 502,
        }
        /// <summary>
        /// None (0) means no environment sound; each other member maps to one crowd clip in
        /// PlayEnvironmentSound.
        /// </summary>
        public enum EEnvironmentSound
        {
            None = 0,
            CrowdLoop = 1,
            CrowdGoal = 2,
            CrowdExcited = 3,
            CrowdSurprised = 4,
        }
        /// <summary>
        /// How HandleTriggeredSound treats a new sound while m_playingSounds is not empty.
        /// DoNotPlay has no case there, so such a sound is dropped. Members have implicit values,
        /// so inserting one in the middle shifts the serialized values of those after it.
        /// </summary>
        public enum EEventPolicy
        {
            PlayOnTop,
            Interrupt,
            Enqueue,
            DoNotPlay,
            InterruptWithPriority,
        }
        /// <summary>
        /// One inspector entry. When Trigger fires it may play one randomly chosen sound from its
        /// lists. When StopTrigger fires, every sound started by an entry with the same StopTrigger
        /// is stopped.
        /// </summary>
        [System.Serializable]
        public class TriggerSoundData
        {
            //Timing
            public float ChanceToPlay = 1f;
            /// <summary>
            /// Runtime only and 0 after each load, so with Cooldown 5 the sound cannot play before
            /// Time.time reaches 5. It is set as soon as the gate passes, even if the sound is then
            /// queued or dropped by DoNotPlay.
            /// </summary>
            [System.NonSerialized]
            public float LastTimePlayed = 0f;
            /// <summary>
            /// Seconds; any value above zero routes playback through DelayedPlaySoundCR, where a
            /// matching StopTrigger can still cancel it.
            /// </summary>
            public float DelayBeforePlaying = 0;
            /// <summary>
            /// Seconds after LastTimePlayed during which new triggers are ignored: played at 10
            /// with Cooldown 2, triggers before 12 are skipped.
            /// </summary>
            public float Cooldown = 0f;
            /// <summary>
            /// Read only by the InterruptWithPriority policy.
            /// </summary>
            public int Priority = 0;
            public EEventPolicy PolicyIfBusy = EEventPolicy.Enqueue;

            //Play options
            public List<EEnvironmentSound> EnvironmentSounds = new List<EEnvironmentSound>();
            public List<ECustomSound> CustomSounds = new List<ECustomSound>();
            /// <summary>
            /// Environment, custom and group lists are each sampled once per play; InstantPlaySound
            /// then picks which kind is used.
            /// </summary>
            public List<string> AudioGroups = new List<string>();

            //Trigger
            public SceneTrigger Trigger;
            /// <summary>
            /// Stopping matches by StopTrigger value, not by entry, so all entries sharing a
            /// StopTrigger stop together.
            /// </summary>
            public SceneTrigger StopTrigger;
        }
        /// <summary>
        /// Queued trigger awaiting playback; Trigger is used to look entries up again, and Data is
        /// handed on to the voice-over lookup.
        /// </summary>
        [System.Serializable]
        public struct SceneTriggerInfo
        {
            public SceneTrigger Trigger;
            public SceneTriggerData Data;

            public SceneTriggerInfo(SceneTrigger p_trigger, SceneTriggerData p_data)
            {
                Trigger = p_trigger;
                Data = p_data;
            }
        }
        /// <summary>
        /// Links a started sound handle to the entry that started it, so stops can match by
        /// StopTrigger and priority checks can read Priority.
        /// </summary>
        public struct PlayingSoundInfo
        {
            public TriggerSoundData Data;
            public PlayingSound Audio;

            public PlayingSoundInfo(TriggerSoundData p_data, PlayingSound p_audio)
            {
                Data = p_data;
                Audio = p_audio;
            }
        }

        /// <summary>
        /// When false, stop requests leave looping sounds such as the special-move loop playing.
        /// </summary>
        public bool StopLoopingSounds = false;

        /// <summary>
        /// Several entries may share one Trigger; each matching entry is handled separately.
        /// </summary>
        public List<TriggerSoundData> TriggeredSounds = new List<TriggerSoundData>();

        /// <summary>
        /// Only decremented in Update, so once at or below zero the queue is drained one trigger
        /// per frame.
        /// </summary>
        private float m_nextSoundTimer = 0;
        /// <summary>
        /// Entries waiting out DelayBeforePlaying; removing an entry here cancels its pending play.
        /// </summary>
        private List<TriggerSoundData> m_delayedSounds = new List<TriggerSoundData>();
        /// <summary>
        /// Started sounds; finished ones are pruned each Update by ConsolidatePlayingSounds.
        /// </summary>
        private List<PlayingSoundInfo> m_playingSounds = new List<PlayingSoundInfo>();
        /// <summary>
        /// Reused scratch list for InstantPlaySound; capacity 3 matches its three sound kinds.
        /// </summary>
        private List<int> m_cachedAvailableChoices = new List<int>(3);
        /// <summary>
        /// Triggers deferred by the Enqueue policy.
        /// </summary>
        private Queue<SceneTriggerInfo> m_triggerQueue = new Queue<SceneTriggerInfo>();

        /// <summary>
        /// Subscribes only while enabled; OnDisable removes the same handler, so a disabled manager
        /// ignores triggers.
        /// </summary>
        private void OnEnable()
        {
            Signals.Environment.OnSceneTrigger.AddListener(HandleSceneTrigger);
        }
        private void OnDisable()
        {
            Signals.Environment.OnSceneTrigger.RemoveListener(HandleSceneTrigger);
        }

        /// <summary>
        /// Queued triggers are replayed without waiting for playing sounds to finish. Pruning
        /// afterwards keeps m_playingSounds.Count, the busy test in HandleTriggeredSound, current
        /// for the next frame.
        /// </summary>
        private void Update()
        {
            m_nextSoundTimer -= Time.deltaTime;
            if (m_nextSoundTimer <= 0 && m_triggerQueue.Count > 0)
            {
                PlayQueuedSound();
            }
            ConsolidatePlayingSounds();
        }

        #region Playing Sounds

        private void ConsolidatePlayingSounds()
        {
            // Iterates backwards so RemoveAt does not shift unvisited items and skip one.
            for (int i = m_playingSounds.Count - 1; i >= 0; --i)
            {
                PlayingSoundInfo sound = m_playingSounds[i];
                if (!sound.Audio.IsPlaying)
                {
                    m_playingSounds.RemoveAt(i);
                }
            }
        }

        private void StopAllPlayingSounds()
        {
            for (int i = 0; i < m_playingSounds.Count; ++i)
            {
                StopPlayingSound(m_playingSounds[i]);
            }
        }

        /// <summary>
        /// Sounds that already finished are left alone; looping ones are stopped only when
        /// StopLoopingSounds is set.
        /// </summary>
        private void StopPlayingSound(PlayingSoundInfo p_info)
        {
            if (!p_info.Audio.IsPlaying)
            {
                return;
            }
            if (StopLoopingSounds || !p_info.Audio.IsLooping)
            {
                p_info.Audio.Stop();
            }
        }

        /// <summary>
        /// Replays every entry whose Trigger matches the dequeued one, going straight to PlaySound
        /// without the chance, cooldown or busy checks.
        /// </summary>
        private void PlayQueuedSound()
        {
            SceneTriggerInfo info = m_triggerQueue.Dequeue();
            for (int i = 0; i < TriggeredSounds.Count; ++i)
            {
                if (TriggeredSounds[i].Trigger == info.Trigger)
                {
                    PlaySound(TriggeredSounds[i], info.Data);
                }
            }
        }

        private void DelayedPlaySound(TriggerSoundData p_soundData, SceneTriggerData p_triggerData)
        {
            StartCoroutine(DelayedPlaySoundCR(p_soundData, p_triggerData));
        }
        /// <summary>
        /// Registering before the wait lets StopTriggeredSound cancel the play by removing the
        /// entry; after the wait the sound plays only if it is still listed. Remove drops one
        /// occurrence, so two pending delays of the same entry each consume one.
        /// </summary>
        private System.Collections.IEnumerator DelayedPlaySoundCR(TriggerSoundData p_soundData, SceneTriggerData p_triggerData)
        {
            m_delayedSounds.Add(p_soundData);

            yield return new WaitForSeconds(p_soundData.DelayBeforePlaying);
            if (m_delayedSounds.Contains(p_soundData))
            {
                InstantPlaySound(p_soundData, p_triggerData);
                m_delayedSounds.Remove(p_soundData);
            }
        }

        /// <summary>
        /// Zero or negative delays play immediately.
        /// </summary>
        private void PlaySound(TriggerSoundData p_soundData, SceneTriggerData p_triggerData)
        {
            if (p_soundData.DelayBeforePlaying > 0)
            {
                DelayedPlaySound(p_soundData, p_triggerData);
            }
            else
            {
                InstantPlaySound(p_soundData, p_triggerData);
            }
        }

        /// <summary>
        /// Picks one item from each of the three lists, records which kinds produced a usable pick,
        /// then picks one kind. Each usable kind counts once regardless of list length: with two
        /// environment sounds, no custom sound and one group, the kind choice is between
        /// environment and group. The result is recorded even when it is the PlayingSound(null)
        /// placeholder.
        /// </summary>
        private void InstantPlaySound(TriggerSoundData p_soundData, SceneTriggerData p_triggerData)
        {
            EEnvironmentSound choosenEnvironmentSound = RandomTools.GetRandomItem(p_soundData.EnvironmentSounds);
            ECustomSound choosenCustomSound = RandomTools.GetRandomItem(p_soundData.CustomSounds);
            string choosenGroupSound = RandomTools.GetRandomItem(p_soundData.AudioGroups);

            const int kEnvironmentSoundType = 1;
            const int kCustomSoundType = 2;
            const int kGroupSoundsType = 3;

            m_cachedAvailableChoices.Clear();
            if(choosenEnvironmentSound != EEnvironmentSound.None)
            {
                m_cachedAvailableChoices.Add(kEnvironmentSoundType);
            }
            if (choosenCustomSound != ECustomSound.None)
            {
                m_cachedAvailableChoices.Add(kCustomSoundType);
            }
            if (!string.IsNullOrEmpty(choosenGroupSound))
            {
                m_cachedAvailableChoices.Add(kGroupSoundsType);
            }

            // Placeholder kept when the chosen value matches none of the cases.
            PlayingSound audio = new PlayingSound(null);
            int choice = RandomTools.GetRandomItem(m_cachedAvailableChoices);
            switch(choice)
            {
                case kEnvironmentSoundType:
                    audio = PlayEnvironmentSound(choosenEnvironmentSound);
                    break;
                case kCustomSoundType:
                    audio = PlayCharacterSound(choosenCustomSound, p_triggerData);
                    break;
                case kGroupSoundsType:
                    audio = PlayGroupSound(choosenGroupSound);
                    break;
            }

            m_playingSounds.Add(new PlayingSoundInfo(p_soundData, audio));
        }

        /// <summary>
        /// None and any unlisted value give a placeholder handle rather than playing anything.
        /// </summary>
        private PlayingSound PlayEnvironmentSound(EEnvironmentSound p_sound)
        {
            switch(p_sound)
            {
                case EEnvironmentSound.CrowdLoop:
                    return EnvironmentSounds.PlayCrowdLoopSfx();
                case EEnvironmentSound.CrowdGoal:
                    return EnvironmentSounds.PlayCrowdGoalSfx();
                case EEnvironmentSound.CrowdExcited:
                    return EnvironmentSounds.PlayCrowdExcitedSfx();
                case EEnvironmentSound.CrowdSurprised:
                    return EnvironmentSounds.PlayCrowdSurprisedSfx();
                default:
                    return new PlayingSound(null);
            }
        }

        /// <summary>
        /// GetSoundName returns null when the trigger's agent or target is missing or not a
        /// captain, which yields a placeholder instead of a DoctorAudio.Play call. Only the
        /// special-move loop sets shouldLoop.
        /// </summary>
        private PlayingSound PlayCharacterSound(ECustomSound p_soundType, SceneTriggerData p_triggerData)
        {
            bool shouldLoop;
            string audioName = GetSoundName(p_soundType, p_triggerData, out shouldLoop);
            if (audioName == null)
            {
                return new PlayingSound(null);
            }
            return DoctorAudio.Play(audioName, null, shouldLoop);
        }

        private PlayingSound PlayGroupSound(string p_sound)
        {
            return DoctorAudio.Play(p_sound, null, false);
        }
        #endregion

        #region Trigger Handling
        /// <summary>
        /// For each entry the start check runs before the stop check. One trigger may start some
        /// entries and stop others in the same pass.
        /// </summary>
        private void HandleSceneTrigger(SceneTrigger p_trigger, SceneTriggerData p_data)
        {
            for (int i = 0; i < TriggeredSounds.Count; ++i)
            {
                if (TriggeredSounds[i].Trigger == p_trigger)
                {
                    HandleTriggeredSound(TriggeredSounds[i], p_data);
                }
                if (TriggeredSounds[i].StopTrigger == p_trigger)
                {
                    StopTriggeredSound(TriggeredSounds[i]);
                }
            }
        }

        /// <summary>
        /// Stops every playing sound whose entry shares this StopTrigger and cancels pending
        /// delayed plays with it. Looping sounds survive unless StopLoopingSounds is set.
        /// </summary>
        private void StopTriggeredSound(TriggerSoundData p_soundData)
        {
            for (int i = 0; i < m_playingSounds.Count; ++i)
            {
                if (m_playingSounds[i].Data.StopTrigger == p_soundData.StopTrigger)
                {
                    StopPlayingSound(m_playingSounds[i]);
                }
            }

            m_delayedSounds.RemoveAll(t => t.StopTrigger == p_soundData.StopTrigger);
        }

        /// <summary>
        /// Skipped when Random.value is at or above ChanceToPlay, or while the cooldown runs. With
        /// nothing in m_playingSounds the sound plays regardless of policy; otherwise PolicyIfBusy
        /// decides. Sounds still waiting on a delay are not in m_playingSounds, so they do not make
        /// the manager busy.
        /// </summary>
        private void HandleTriggeredSound(TriggerSoundData p_soundData, SceneTriggerData p_triggerData)
        {
            if (Random.value >= p_soundData.ChanceToPlay || (Time.time < p_soundData.LastTimePlayed + p_soundData.Cooldown))
            {
                return;
            }
            p_soundData.LastTimePlayed = Time.time;

            if (m_playingSounds.Count == 0)
            {
                PlaySound(p_soundData, p_triggerData);
            }
            else
            {
                switch (p_soundData.PolicyIfBusy)
                {
                    case EEventPolicy.PlayOnTop:
                        {
                            PlaySound(p_soundData, p_triggerData);
                            break;
                        }
                    case EEventPolicy.Interrupt:
                        {
                            // Looping sounds keep playing here unless StopLoopingSounds is set.
                            StopAllPlayingSounds();
                            PlaySound(p_soundData, p_triggerData);
                            break;
                        }
                    case EEventPolicy.Enqueue:
                        {
                            // Only the trigger is stored, so on dequeue every entry with this
                            // Trigger plays, not just this one.
                            m_triggerQueue.Enqueue(new SceneTriggerInfo(p_soundData.Trigger, p_triggerData));
                            break;
                        }
                    case EEventPolicy.InterruptWithPriority:
                        {
                            // Ends true only when no playing sound has a strictly higher Priority.
                            // Example: a new priority 5 with playing priorities 3 and 5 gives
                            // true, so the 3 is stopped and the 5 keeps playing; with a 7 playing
                            // nothing is stopped.
                            bool higherPriorityPlaying = true;
                            for (int i = 0; i < m_playingSounds.Count; ++i)
                            {
                                higherPriorityPlaying = higherPriorityPlaying && !(m_playingSounds[i].Data.Priority > p_soundData.Priority);
                            }
                            if (higherPriorityPlaying)
                            {
                                for (int i = 0; i < m_playingSounds.Count; ++i)
                                {
                                    if (m_playingSounds[i].Data.Priority < p_soundData.Priority)
                                    {
                                        StopPlayingSound(m_playingSounds[i]);
                                    }
                                }
                            }
                            // Plays in every case; priority only decides what is stopped first.
                            PlaySound(p_soundData, p_triggerData);
                            break;
                        }
                }
            }
        }
        #endregion

        #region Sounds
        /// <summary>
        /// Maps a custom sound kind to a per-captain asset name. Each kind needs the trigger's
        /// Agent to be non-null and a captain, except TargetStunnedVO, which checks Target instead;
        /// otherwise null is returned. The Model is cast to CharacterModel to build the name.
        /// </summary>
        private string GetSoundName(ECustomSound p_soundType, SceneTriggerData p_triggerData, out bool p_shouldLoop)
        {
            p_shouldLoop = false;
            string sound = null;
            switch (p_soundType)
            {
                case ECustomSound.TackleSuccessVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainTackleVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.TargetStunnedVO:
                    {
                        if (p_triggerData.Target != null && p_triggerData.Target.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainStunnedVO((CharacterModel)p_triggerData.Target.Model);
                        }
                        break;
                    }
                case ECustomSound.DribbleStartedVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainDribbleVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.KickVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainKickVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.SpecialMoveVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainSpecialVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.SpecialMoveHitVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainSpecialHitVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.CommemorationVO:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.VoiceOver.GetCaptainCelebrationVO((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.SpecialMoveHitSFX:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.SFX.GetCaptainSpecialHitSFX((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.SpecialMoveActivateSFX:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.SFX.GetCaptainSpecialActivateSFX((CharacterModel)p_triggerData.Agent.Model);
                        }
                        break;
                    }
                case ECustomSound.SpecialMoveLoopSFX:
                    {
                        if (p_triggerData.Agent != null && p_triggerData.Agent.IsCaptain)
                        {
                            sound = SoundNameFacade.SFX.GetCaptainSpecialLoopSFX((CharacterModel)p_triggerData.Agent.Model);
                            // The only kind that asks PlayCharacterSound to loop the clip.
                            p_shouldLoop = true;
                        }
                        break;
                    }
            }
            return sound;
        }
        #endregion
    }
}
