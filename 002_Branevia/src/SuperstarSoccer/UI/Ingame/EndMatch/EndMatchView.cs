/*
 * Runs the post-match presentation as one coroutine, started when match results are submitted. It
 * names the winning team, shows the winning captain on a local victory, and switches to a
 * cinematic camera. It then rolls the XP and coin counters up to their totals and back down to
 * zero, and finally offers rematch and menu buttons. Each stage pushes an increasing
 * "EndMatchStep" integer to the animator, so the animator drives the visuals while the coroutine
 * controls the timing. Most waits go through WaitForSecondsOrSkip, which Skip() can cut short.
 * Signal and button listeners exist only while the view is enabled.
 */
using System.Collections;
using System.Collections.Generic;
using Branevia.Sound;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Camera;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.UI.Ingame.Component;
using Branevia.SuperstarSoccer.UI.Ingame.VirtualInput;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Ingame.EndMatch
{
    public class EndMatchView : MonoBehaviourWithAnimator
    {
        public MultipleTextComponent TeamWinLabel;
        public float TimeToStart = 1.0f;
        [Header("TeamWin")]
        public float TimeToFinishTeamWin = 1.0f;

        [Header("Character In")]
        public EndMatchCharacterView Character;
        public float TimeToFinishCharacterIn = 1.0f;

        [Header("Fade")]
        public GameObject GameplayCamera;
        public GameObject CinematicCamera;
        public float TimeToFinishFadeIn = 1.0f;
        public float TimeToFinishFadeOut = 1.0f;

        [Header("Character Out")]
        public float TimeToFinishCharacterOut = 1.0f;

        [Header("Victory/Defeat")]
        public GameObject Victory;
        public GameObject Defeat;
        public float TimeToFinishVictoryDefeat = 1.0f;

        [Header("BaseRewards")]
        public RollingValueComponent XPBaseRewardValue;
        public RollingValueComponent CoinsBaseRewardValue;
        public Animator XPBaseRewardAnimator;
        public Animator CoinsBaseRewardAnimator;
        public List<EndMatchPrizeView> StatsRewards;
        public float TimeToFinishBaseRewardsShow = 1.0f;
        public float TimeToFinishStatsRewardsShow = 1.0f;
        public float TimeToFinishBaseRewards = 1.0f;

        [Header("RewardTotal")]
        public float TimeToFinishStatsRewardsHide = 1.0f;
        public float TimeToFinishRewardsTotalRoll = 1.0f;
        public float TimeToFinishRewardsTotal = 1.0f;

        [Header("RewardDeliver")]
        public Transform PlayerDataParent;
        public Transform CaptainDataParent;
        public float TimeToFinishRewardsDeliverShow = 1.0f;
        public float TimeToFinishRewardsDeliverRoll = 1.0f;
        public float TimeToFinishRewardsDeliver = 1.0f;
        public float MinPitchForDeliverAudio = 1.0f;
        public float MaxPitchForDeliverAudio = 1.4f;

        [Header("FlowButtons")]
        public FlowButtonComponent LeftButton;
        public FlowButtonComponent RightButton;

        /// <summary>
        /// Counter mirrored into the animator's "EndMatchStep" parameter. It starts at 0 and is
        /// only ever incremented, by IncreaseEndMatchStep.
        /// </summary>
        private int _step = 0;
        /// <summary>
        /// Kept so AnimationEvent_PlayCrowdSounds, which runs later from an animation event, can
        /// still tell whether the local side won.
        /// </summary>
        private FieldSide m_winnerSide;
        /// <summary>
        /// True only while a skippable wait is running, so Skip() calls made outside those windows
        /// are dropped rather than queued.
        /// </summary>
        private bool m_waitingForSkip = false;
        /// <summary>
        /// Cleared when a skippable wait ends, so one Skip() shortens only the current wait.
        /// </summary>
        private bool m_shouldSkip = false;

        /// <summary>
        /// Yields Right whenever the left team is not the local player, including when neither side
        /// is local. In that case the stats loop below yields Undefined instead.
        /// </summary>
        private FieldSide LocalTeam
        {
            get { return MatchController.LeftTeamControl == TeamControl.LocalPlayer ? FieldSide.Left : FieldSide.Right; }
        }

        private void OnEnable()
        {
            Signals.Match.OnMatchStart.AddListener(HandleMatchStart);
            Signals.Match.OnMatchSubmitResults.AddListener(HandleMatchSubmit);
            LeftButton.OnButtonClicked.AddListener(HandleLeftButton);
            RightButton.OnButtonClicked.AddListener(HandleRightButton);
        }

        private void OnDisable()
        {
            Signals.Match.OnMatchStart.RemoveListener(HandleMatchStart);
            Signals.Match.OnMatchSubmitResults.RemoveListener(HandleMatchSubmit);
            LeftButton.OnButtonClicked.RemoveListener(HandleLeftButton);
            RightButton.OnButtonClicked.RemoveListener(HandleRightButton);
        }

        /// <summary>
        /// Prepares the stats components at match start, so they hold this match's data by the time
        /// the end sequence reads it.
        /// </summary>
        private void HandleMatchStart()
        {
            PlayerStatsComponent.Initialize();
            CaptainStatsComponent.SetCaptain(GetLocalCaptain());
        }

        private void HandleLeftButton(ActionEntry arg1, UnityEngine.Component arg2)
        {
            GameFlowFacade.LoadGame();
        }

        private void HandleRightButton(ActionEntry arg1, UnityEngine.Component arg2)
        {
            GameFlowFacade.BackToMenu(false, false);
        }

        private CharacterModel GetLocalCaptain()
        {
            return MatchController.LeftTeamControl == TeamControl.LocalPlayer ? MatchController.LeftSideCaptain : MatchController.RightSideCaptain;
        }

        private CharacterModel GetWinnerCaptain(FieldSide pWinnerSide)
        {
            return pWinnerSide == FieldSide.Left ? MatchController.LeftSideCaptain : MatchController.RightSideCaptain;
        }

        /// <summary>
        /// Checks each side's control separately. With both sides local, either winner counts as a
        /// victory. An Undefined winner always gives false.
        /// </summary>
        public bool IsLocalVictory(FieldSide pWinnerSide)
        {
            return (MatchController.LeftTeamControl == TeamControl.LocalPlayer && pWinnerSide == FieldSide.Left) || (MatchController.RightTeamControl == TeamControl.LocalPlayer && pWinnerSide == FieldSide.Right);
        }

        void HandleMatchSubmit(FieldSide pWinnerSide, int pLeftScore, int pRightScore)
        {
            m_winnerSide = pWinnerSide;
            
            StartCoroutine(EndMatchSequenceCR(pWinnerSide, pLeftScore, pRightScore));
        }

        Coroutine WaitForSecondsOrSkip(float p_seconds)
        {
            return StartCoroutine(WaitForSecondsOrSkipRoutine(p_seconds));
        }

        /// <summary>
        /// Adds up the scaled Time.deltaTime once per frame. At 60 fps a 1.0 s wait takes about 60
        /// frames. If Time.timeScale is 0, only Skip() can end it.
        /// </summary>
        IEnumerator WaitForSecondsOrSkipRoutine(float p_seconds)
        {
            m_waitingForSkip = true;
            float elapsed = 0;
            while (elapsed < p_seconds && !m_shouldSkip)
            {
                elapsed += Time.deltaTime;
                yield return null;
            }
            m_waitingForSkip = false;
            m_shouldSkip = false;
            yield break;
        }

        /// <summary>
        /// Has no effect during plain WaitForSeconds waits, because those never set
        /// m_waitingForSkip.
        /// </summary>
        public void Skip()
        {
            if (m_waitingForSkip)
                m_shouldSkip = true;
        }

        IEnumerator EndMatchSequenceCR(FieldSide pWinnerSide, int pLeftScore, int pRightScore)
        {
            VirtualIncontrolsView.HideAllControls();
            // The winning team's text comes from the winning captain, so it reflects the winner
            // rather than the local player.
            TeamWinLabel.SetText(LocalizationFacade.GetWinnerTeamText(GetWinnerCaptain(pWinnerSide)));
            IncreaseEndMatchStep();
            yield return WaitForSecondsOrSkip(TimeToStart);

            bool isLocalVictory = IsLocalVictory(pWinnerSide);
            IncreaseEndMatchStep();
            yield return WaitForSecondsOrSkip(TimeToFinishTeamWin);

            // Only a local victory gets the celebration sounds and the captain display. On a
            // defeat this stage only advances the step.
            if (isLocalVictory)
            {
                DoctorAudio.Play("sfx_ui_menu_leftbar");
                DoctorAudio.Play(Sound.SoundNameFacade.VoiceOver.GetCaptainCelebrationVO(GetWinnerCaptain(pWinnerSide)));

                Character.Show(GetWinnerCaptain(pWinnerSide), MatchController.WinningSide);                                
            }
            IncreaseEndMatchStep();

            // On a defeat a single frame passes, so the character-in stage is still counted as a
            // step but takes no time.
            if (isLocalVictory)
                yield return WaitForSecondsOrSkip(TimeToFinishCharacterIn);

            else
                yield return null;


            IncreaseEndMatchStep();
            // This wait cannot be skipped, so the camera swap always comes TimeToFinishFadeIn
            // seconds after the fade step starts.
            yield return new WaitForSeconds(TimeToFinishFadeIn);
            ChangeCameras();
            IncreaseEndMatchStep();
            yield return WaitForSecondsOrSkip(TimeToFinishFadeOut);

            if (isLocalVictory)
            {
                Character.Hide();
                yield return new WaitForSeconds(TimeToFinishCharacterOut);                
            }

            // "Win" is set only on a victory; on a defeat it keeps whatever value it already had.
            // It is set before the Victory/Defeat step is pushed.
            if (isLocalVictory)
                _animator.SetBool("Win", true);

            IncreaseEndMatchStep();
            yield return WaitForSecondsOrSkip(TimeToFinishVictoryDefeat);

            // Scores are reordered to local first. Example: local team Right with a final score of
            // 1–3 (left–right) gives player goals 3 and opponent goals 1.
            var baseReward = LoadBaseReward(isLocalVictory, LocalTeam == FieldSide.Left ? pLeftScore : pRightScore, LocalTeam == FieldSide.Left ? pRightScore : pLeftScore);
            // The base values appear at once without rolling. They are the starting point for the
            // later roll to the total.
            XPBaseRewardValue.SetValueInstant(baseReward.Xp);
            CoinsBaseRewardValue.SetValueInstant(baseReward.Coins);
            IncreaseEndMatchStep();

            DoctorAudio.Play("sfx_ui_ingame_endmatch_xpgold");
            yield return new WaitForSeconds(TimeToFinishBaseRewardsShow);
            
            // Every prize is prepared before any is shown, so the Value checks below read prepared
            // data. localTeam is Undefined when neither side is local.
            foreach (var prize in StatsRewards)
            {
                FieldSide localTeam = FieldSide.Undefined;
                if (MatchController.LeftTeamControl == TeamControl.LocalPlayer)
                    localTeam = FieldSide.Left;
                else if (MatchController.RightTeamControl == TeamControl.LocalPlayer)
                    localTeam = FieldSide.Right;
                
                prize.Prepare(localTeam);
            }
            // Only prizes with a positive value are shown, each followed by its own skippable
            // wait. Zero-value prizes add no time.
            foreach (var prize in StatsRewards)
            {
                if (prize.Value > 0)
                {
                    prize.Show();
                    yield return WaitForSecondsOrSkip(TimeToFinishStatsRewardsShow);
                }
            }

            yield return WaitForSecondsOrSkip(TimeToFinishBaseRewards);

            PlayingSound audioLoop = DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_loop", null, true);
            // The target total is the prize reward plus the base reward, so the counters roll from
            // the base up to the total.
            var newTotalRewards = LoadPrizeRewards() + baseReward;

            // Whichever counter finishes second stops the looping count sound and plays the end
            // sound. Both flags must be true before that happens.
            bool xpFinished = false;
            bool coinsFinished = false;
            XPBaseRewardValue.SetValue((float)newTotalRewards.Xp, null, () =>
            {
                xpFinished = true;
                if (coinsFinished)
                {
                    audioLoop.Stop();
                    DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_end");
                }
            });
            CoinsBaseRewardValue.SetValue((float)newTotalRewards.Coins, null, () =>
            {
                coinsFinished = true;
                if (xpFinished)
                {
                    audioLoop.Stop();
                    DoctorAudio.Play("sfx_ui_ingame_endmatch_pointcount_end");
                }
            });

            // Prizes are hidden while both counters roll in parallel. The hide waits cannot be
            // skipped.
            foreach (var prize in StatsRewards)
            {
                if (prize.Value > 0)
                {
                    prize.Hide();
                    yield return new WaitForSeconds(TimeToFinishStatsRewardsHide);
                }
            }

            // Waits frame by frame until both roll callbacks have fired, however long the hiding
            // took.
            while (!xpFinished || !coinsFinished)
                yield return null;

            yield return WaitForSecondsOrSkip(TimeToFinishRewardsTotal);
            IncreaseEndMatchStep();

            yield return WaitForSecondsOrSkip(TimeToFinishRewardsDeliverShow);
            // Runs after the totals have been shown and before the counters drain to zero.
            MatchController.ProcessMatchEnd();

            // The flags are reused for the second roll. The first roll's callbacks captured the
            // same variables, so they must be reset here.
            xpFinished = false;
            coinsFinished = false;

            XPBaseRewardValue.SetValue(0, null, () => xpFinished = true);
            CoinsBaseRewardValue.SetValue(0, null, () => coinsFinished = true);

            while (!xpFinished || !coinsFinished)
                yield return null;
            
            yield return WaitForSecondsOrSkip(TimeToFinishRewardsDeliver);
            IncreaseEndMatchStep();

            XPBaseRewardAnimator.SetBool("Show", false);
            CoinsBaseRewardAnimator.SetBool("Show", false);
            
            // A rematch button appears only for quick and custom match flows. The menu button
            // below is always shown.
            if (GameFlowFacade.LastFlowType==EFlowType.QuickMatch || GameFlowFacade.LastFlowType==EFlowType.CustomMatch)
            {
                FlowButtonSetup rematch = new FlowButtonSetup(EFlowButton.Rematch, ActionEntry.DefaultEmpty);
                LeftButton.Show(rematch);
            }
            
            FlowButtonSetup menuSetup = new FlowButtonSetup(EFlowButton.Menu, ActionEntry.DefaultNext);
            RightButton.Show(menuSetup);
        }

        /// <summary>
        /// Pre-increment, so the first call sends 1 and each later call sends one more.
        /// </summary>
        private void IncreaseEndMatchStep()
        {
            _animator.SetInteger("EndMatchStep", ++_step);
        }
        
        /// <summary>
        /// Turns on the cinematic camera and turns off the gameplay camera. It then hides every
        /// field character and both goalkeepers, and finally announces that the end cutscene has
        /// started.
        /// </summary>
        private void ChangeCameras()
        {
            CinematicCamera.SetActive(true);
            GameplayCamera.SetActive(false);

            foreach (var player in MatchController.GetTeamFieldCharacters(FieldSide.Left))
                player.gameObject.SetActive(false);
            foreach (var player in MatchController.GetTeamFieldCharacters(FieldSide.Right))
                player.gameObject.SetActive(false);

            MatchController.GetTeamCharacters(FieldSide.Left).Goalkeeper.gameObject.SetActive(false);
            MatchController.GetTeamCharacters(FieldSide.Right).Goalkeeper.gameObject.SetActive(false);

            Signals.Match.OnMatchEndCutsceneStart.Dispatch();
        }
        
        /// <summary>
        /// Plays goal crowd sounds when the stored winner is the local side, and surprised crowd
        /// sounds otherwise.
        /// </summary>
        public void AnimationEvent_PlayCrowdSounds()
        {
            if (IsLocalVictory(m_winnerSide))
                EnvironmentSounds.PlayCrowdGoalSfx();
            else
                EnvironmentSounds.PlayCrowdSurprisedSfx();
        }

        private ProgressionData.Reward LoadBaseReward(bool pIsLocalVictory, int pPlayerGoals, int pOpponentGoals)
        {
            // The score arguments are passed as the local team's goals then the opponent's,
            // matching the parameter names.
            return ProgressionData.Instance.GetMatchBaseReward(pIsLocalVictory, MatchController.MatchCompletionFactor, pPlayerGoals, pOpponentGoals, MatchController.IsLocalMultiplayer);
        }

        /// <summary>
        /// Uses LocalTeam, so when neither side is local the prizes are looked up for the Right
        /// side.
        /// </summary>
        private ProgressionData.Reward LoadPrizeRewards()
        {
            return ProgressionData.Instance.GetMatchPrizesReward(LocalTeam);
        }

        private int LoadCurrentCoins()
        {
            return ProfileFacade.GetTotalCoins();
        }
    }
}
