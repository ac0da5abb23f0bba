/*
 * Fills a pre-match loading screen from the match held by the game-flow facade: captain models and
 * team descriptions for both sides, the championship round label, and the stadium name and icon.
 * InitializeModels and InitializeDescriptions are separate entry points. InitializeModels clears
 * earlier models first, so it can be called again for a new match. Captain voice-overs play left
 * then right in a coroutine. An inspector flag lets the screen run with test stadium and formation
 * values while the game is playing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Rendering;
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.UI.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;

namespace Branevia.SuperstarSoccer.UI.Controller
{
    public class LoadingScreenController : MonoBehaviour
    {
        public GameObject ChampionshipRoot;
        public Text ChampionshipPhase;

        public Text StadiumName;

        /// <summary>
        /// Optional; when set, both captains' heads are aimed at its world position once the models
        /// are loaded.
        /// </summary>
        public Transform CaptainsCameraPivot;

        public CharacterContainerComponent LeftTeamCaptainContainer;
        public CharacterContainerComponent RightTeamCaptainContainer;
        public TeamDescriptionComponent LeftTeamDescription;
        public TeamDescriptionComponent RightTeamDescription;

        [Header("Testing")]
        public StadiumModel TestStadium;
        public TeamFormation TestLeftTeamFormation;
        public TeamFormation TestRightTeamFormation;
        public bool DoTestNow;

        [Serializable]
        public class StadiumEntry
        {
            public StadiumModel Stadium;
            public GameObject Icon;
        }

        /// <summary>
        /// Stadium-to-icon pairs. InitializeDescriptions shows the icon of each entry whose stadium
        /// equals the selected one and hides the rest.
        /// </summary>
        public List<StadiumEntry> Stadiums = new List<StadiumEntry>();

        public string CaptainAnimatorTrigger = "LoadingScreenIdle";
        public string MinionAnimatorTrigger = "LoadingScreenIdle";

        public List<GameObject> MinionCameras = new List<GameObject>();

        /// <summary>
        /// Spawns the formation's captain into the given container wearing the formation's custom
        /// items instead of the profile's equipped ones, then fires the loading-screen animator
        /// trigger.
        /// </summary>
        private void LoadCaptainModel(TeamFormation p_formation, CharacterContainerComponent p_captainContainer, bool p_secondary)
        {
            p_captainContainer.InstantiateCharacter(p_formation.Captain, p_formation.Captain, p_secondary, null, p_equipProfileItems: false, p_customItemsToEquip: p_formation.CaptainItems);
            p_captainContainer.SetAnimatorTrigger(CaptainAnimatorTrigger);
        }

        /// <summary>
        /// Started at the end of InitializeModels, so the minion cameras switch on two frames after
        /// the models are spawned.
        /// </summary>
        private IEnumerator MinionCamerasRoutine()
        {
			yield return null;
            yield return null;

            for(int i = 0; i < MinionCameras.Count; ++i)
                MinionCameras[i].SetActive(true);

            yield return null;
            yield return null;
            yield return null;
        }

        public void InitializeModels()
        {
            // Clearing first keeps a repeated call from leaving the previous match's characters in
            // the containers.
            ClearAllModels();

            MatchInfo matchInfo = GameFlowFacade.GetMatchInfo();

            TeamFormation leftTeam = matchInfo.LeftTeam.Formation;
            TeamFormation rightTeam = matchInfo.RightTeam.Formation;

            bool leftTeamUseSecondaryUniform;
            bool rightTeamUseSecondaryUniform;

            // Determining if team should use secondary uniform
            SecondaryUniformData.ShouldUseSecondaryUniform(
                p_leftControl: matchInfo.LeftTeam.Control,
                p_leftCaptain: leftTeam.Captain,
                p_rightControl: matchInfo.RightTeam.Control,
                p_rightCaptain: rightTeam.Captain,
                p_leftUniformSecondary: out leftTeamUseSecondaryUniform,
                p_rightUniformSecondary: out rightTeamUseSecondaryUniform
            );

            // The uniform flags are decided for both sides in one call so the two teams can be
            // compared, then each flag goes to its own captain.
            LoadCaptainModel(leftTeam, LeftTeamCaptainContainer, leftTeamUseSecondaryUniform);
            LoadCaptainModel(rightTeam, RightTeamCaptainContainer, rightTeamUseSecondaryUniform);

            LeftTeamDescription.InitializeModels(MinionAnimatorTrigger);
            RightTeamDescription.InitializeModels(MinionAnimatorTrigger);


            if (CaptainsCameraPivot != null)
            {
                this.LeftTeamCaptainContainer.SetGumballHeadLookAtOverride(CaptainsCameraPivot.transform.position);
                this.RightTeamCaptainContainer.SetGumballHeadLookAtOverride(CaptainsCameraPivot.transform.position);
            }

            StartCoroutine(MinionCamerasRoutine());
        }

		public virtual void InitializeDescriptions()
        {
            LeftTeamDescription.InitializeDescriptions();
            RightTeamDescription.InitializeDescriptions();

            // Only championship matches show the round label. Its third-place-final flag comes
            // from the player's next championship match.
            if(GameFlowFacade.IsChampionshipMatch)
            {
                ChampionshipRoot.SetActive(true);
                ChampionshipPhase.text = LocalizationFacade.GetChampionshipRoundName(GameFlowFacade.Championship.CurrentStage, GameFlowFacade.Championship.NextPlayerMatch.IsThirdPlaceFinal);
            }
            else
            {
                ChampionshipRoot.SetActive(false);
            }

            StadiumModel stadium = GameFlowFacade.SelectedStadium;
            StadiumName.text = LocalizationFacade.GetStadiumName(stadium);

            // If the selected stadium has no entry here, every icon ends up hidden.
            for (int i = 0; i < Stadiums.Count; i++)
            {
                StadiumEntry entry = Stadiums[i];
                entry.Icon.SetActive(entry.Stadium == stadium);
            }
        }

        public virtual void ClearAllModels()
        {
            LeftTeamCaptainContainer.ClearCharacter();
            RightTeamCaptainContainer.ClearCharacter();

            LeftTeamDescription.ClearAllModels();
            RightTeamDescription.ClearAllModels();
        }

        public void PlayCaptainVOs()
        {
            MatchInfo matchInfo = GameFlowFacade.GetMatchInfo();

            CharacterModel leftTeamCaptain = matchInfo.LeftTeam.Captain;
            CharacterModel rightTeamCaptain = matchInfo.RightTeam.Captain;

            StartCoroutine(PlayCaptainVOsRoutine(leftTeamCaptain, rightTeamCaptain));
        }

        private IEnumerator PlayCaptainVOsRoutine(CharacterModel p_leftCaptain, CharacterModel p_rightCaptain)
        {
            string leftSound = SoundNameFacade.VoiceOver.GetCaptainVsScreenVO(p_leftCaptain);
            string rightSound = SoundNameFacade.VoiceOver.GetCaptainVsScreenVO(p_rightCaptain);

            // Playback is polled each frame. The right captain's line starts only after the left
            // one stops, plus 0.2 seconds.
            Branevia.Sound.PlayingSound playingSound = Branevia.Sound.DoctorAudio.Play(leftSound, this.transform, false);

            while (playingSound.IsPlaying)
                yield return null;

            // Real time since startup is not scaled by Time.timeScale, so the 0.2 s gap also
            // passes while the game is paused.
            float startTime = Time.realtimeSinceStartup;

            while(Time.realtimeSinceStartup < startTime + 0.2f)
                yield return null;

            Branevia.Sound.DoctorAudio.Play(rightSound, this.transform, false);
        }

        /// <summary>
        /// Pushes the inspector's test stadium and formations into the game flow and plays the Show
        /// trigger on the Animator on this same object.
        /// </summary>
        private void ExecuteTest()
        {
            GameFlowFacade.SetStadium(TestStadium, true);
            GameFlowFacade.SetTeamFormation(FieldSide.Left, TestLeftTeamFormation);
            GameFlowFacade.SetTeamFormation(FieldSide.Right, TestRightTeamFormation);

            this.GetComponent<Animator>().SetTrigger("Show");
        }

        void Update()
        {
            // The flag is cleared before the test runs, so ticking it in the inspector triggers
            // exactly one run.
            if (DoTestNow)
            {
                DoTestNow = false;
                ExecuteTest();
            }
        }
    }
}
