/*
 * Runs the captain pick screen: it loads the team being built (or a shared placeholder team when
 * none is passed), shows each captain's lock state and level, and writes the chosen captain back
 * into that team's formation. When a screen is about to spawn, the title and announcer line are
 * set and the finished-showing hook is attached. Spawn then fills the portrait strip and wires
 * selection and unlock events, and despawn removes them. Selecting or unlocking a captain goes
 * through OnCaptainSelected and then ShowCaptain, which refreshes the model, stats, flow buttons,
 * voice-over and the customization button.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.Model;
using Branevia.SuperstarSoccer.Sound;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.Sound;
using Branevia.Utilities;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class CaptainScreenController : BaseScreenController
    {
        /// <summary>
        /// Controls the customization button: whether it is hidden for locked captains, where it
        /// sits, and how long after spawn it appears.
        /// </summary>
        [Header("Visuals Button Info")]
        public bool HideVisualsButtonIfCaptainLocked = true;
        public ButtonArea VisualsButtonArea = ButtonArea.CustomizeCaptain;
        public float VisualsShowButtonDelay = 0.5f;

        /// <summary>
        /// Captains in portrait order; the unlocked and level lists below are filled index by index
        /// to match it.
        /// </summary>
        [Header("Captain List")]
        public List<CharacterModel> CaptainList = new List<CharacterModel>();

        [Header("Components")]
        public CaptainPickScrollComponent PortraitComponent;
        public CaptainPickStatsComponent StatsComponent;
        public CaptainPickModelComponent ModelComponent;
        public int VisualsButtonIndex;

        /// <summary>
        /// Static, so it is shared by every instance and kept between showings; selections are
        /// written straight into its formation.
        /// </summary>
        private static BuildTeamData m_teamData;
        /// <summary>
        /// Used when the screen spawns without data; because it is static, a captain chosen on it
        /// stays chosen the next time the screen opens without data.
        /// </summary>
        private static BuildTeamData m_dummyTeamData = new BuildTeamData(TeamControl.Undefined, new TeamFormation(CharacterModel.Finn), TeamType.Undefined);
        /// <summary>
        /// Entry i holds whether the profile owns CaptainList[i]; 16 is only the starting capacity,
        /// not a limit.
        /// </summary>
        private List<bool> m_unlockedCaptainList = new List<bool>(16);
        private List<int> m_captainLevelList = new List<int>(16);

        /// <summary>
        /// Pending delayed show of the customization button; it is stopped before any new show or
        /// hide so an old delay cannot reveal the button later.
        /// </summary>
        private Coroutine m_visualButtonCR;
        /// <summary>
        /// Title key as it was on first enable; the per-team suffix is always added to this saved
        /// base, so repeated spawns do not stack suffixes.
        /// </summary>
        private string m_baseTitleKey;
        private PlayingSound m_currentSound;

        private void Start()
        {
            PortraitComponent.InitializeAssets();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            m_view.OnBeforeSpawn.AddListener(OnBeforeScreenSpawned);
            // The ?? keeps the first value, because ScreenTitleKey is overwritten with base +
            // suffix on every spawn and re-reading it would add the suffix again.
            m_baseTitleKey = m_baseTitleKey ?? m_view.ScreenTitleKey;
        }

        protected override void OnDisable()
        {
            base.OnDisable();
            m_view.OnBeforeSpawn.RemoveListener(OnBeforeScreenSpawned);
        }

        private void OnBeforeScreenSpawned(BaseScreenData p_data)
        {
            BuildTeamData data = p_data as BuildTeamData;
            if (p_data != null)
            {
                // For example, a base key K with TeamType.LeftTeam gives K + "_leftteam".
                m_view.ScreenTitleKey = m_baseTitleKey + "_" + data.TeamType.ToString().ToLowerInvariant();
                // The left team or no team uses the select-captain announcer line; any other team
                // type uses the select-opponent line.
                if (data.TeamType == Match.TeamType.LeftTeam || data.TeamType == Match.TeamType.Undefined)
                {
                    m_view.ScreenAnnouncerAudioName = "vo_commentary_select_captain";
                }
                else
                {
                    m_view.ScreenAnnouncerAudioName = "vo_commentary_select_opponent";
                }
            }
            else
            {
                m_view.ScreenAnnouncerAudioName = null;
            }

            // Attached on each spawn and removed in OnScreenDespawned, so only one subscription is
            // live per showing.
            m_view.OnFinishedShowingScreen.AddListener(OnScreenFinishedShowing);
        }

        protected override void OnScreenSpawned(BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            if (p_data != null)
            {
                m_teamData = p_data as BuildTeamData;
            }
            else
            {
                m_teamData = m_dummyTeamData;
            }

            // Both lists must be rebuilt before Initialize so the lock and level entries line up
            // with CaptainList.
            RefreshUnlockedCaptainList();
            RefreshCaptainLevelList();

            CharacterModel selectedCaptain = m_teamData.TeamFormation.Captain;

            PortraitComponent.Initialize(selectedCaptain, CaptainList, m_unlockedCaptainList, m_captainLevelList);
            PortraitComponent.OnCaptainSelected.AddListener(OnCaptainSelected);

            ModelComponent.OnUnlockButtonClicked.AddListener(OnUnlockButtonClicked);

            // Passes false for the visuals button so the delayed show below handles it on spawn,
            // rather than ShowCaptain showing it at once.
            ShowCaptain(selectedCaptain, false, false);

            if (m_visualButtonCR != null)
            {
                StopCoroutine(m_visualButtonCR);
            }

            // Setup the customization button
            bool hasCaptain = ProfileFacade.HasCaptain(m_teamData.TeamFormation.Captain);
            if (hasCaptain)
            {
                // If the captain is owned, the button appears after VisualsShowButtonDelay seconds
                // (0.5 by default); if not, it is hidden at once.
                m_visualButtonCR = CoroutineTools.InvokeLater(this, VisualsShowButtonDelay, ShowVisualsButton);
            }
            else
            {
                HideVisualsButton();
            }
        }

        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            base.OnCustomAction(p_action, p_sender);
            switch (p_action)
            {
                case ECustomAction.ShowCustomization:
                    // Checks ownership again at the moment of the action and stores the captain in
                    // GameFlowFacade so the customization screen knows which one to edit.
                    if (ProfileFacade.HasCaptain(m_teamData.TeamFormation.Captain))
                    {
                        GameFlowFacade.CustomizeThisCaptain = m_teamData.TeamFormation.Captain;
                        ScreensManager.ShowScreen(EScreenType.CustomizeCaptain);
                    }

                    break;
            }
        }

        private void OnScreenFinishedShowing()
        {
            // Navigation actions are only listened to once the show animation has finished.
            ScreensManager.OnActionExecuted.AddListener(OnActionExecuted);
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();

            m_view.OnFinishedShowingScreen.RemoveListener(OnScreenFinishedShowing);
            PortraitComponent.OnCaptainSelected.RemoveListener(OnCaptainSelected);
            ModelComponent.OnUnlockButtonClicked.RemoveListener(OnUnlockButtonClicked);
            ScreensManager.OnActionExecuted.RemoveListener(OnActionExecuted);

            HideVisualsButton();
        }

        private void OnUnlockButtonClicked()
        {
            // Captured now, so the purchase dialog's callback unlocks this captain even if the
            // selection changes while the dialog is open.
            CharacterModel captainModel = m_teamData.TeamFormation.Captain;

            bool alreadyUnlocked = ProfileFacade.HasCaptain(m_teamData.TeamFormation.Captain);

            if (alreadyUnlocked)
            {
                return;
            }

            bool canUnlock = ProfileFacade.CanUnlockCaptain(captainModel);

            if (canUnlock)
            {
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.PurchaseCaptain, option => 
                {
                    // Option 0 is the confirming choice; any other option closes the dialog
                    // without buying.
                    if (option == 0)
                    {
                        UnlockCaptain(captainModel);
                    }
                }, LocalizationFacade.GetCharacterName(captainModel));
            }
            else
            {
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.UnableToPurchase, dummy => 
                {
                }, LocalizationFacade.GetCharacterName(captainModel));
            }
        }

        private void UnlockCaptain(CharacterModel p_captain)
        {
            bool success = ProfileFacade.UnlockCaptain(p_captain);

            if (success)
            {
                // The lock list is rebuilt and pushed to the portraits before the captain is shown
                // again, so the portrait lock and the model agree.
                RefreshUnlockedCaptainList();
                PortraitComponent.SetupLocks(m_unlockedCaptainList);

                // Show the new unlocked captain
                OnCaptainSelected(p_captain);
            }
            else
            {
                GenericPopupController.CallDialog(GenericPopupController.DialogTypes.UnableToPurchase, dummy => 
                {
                }, LocalizationFacade.GetCharacterName(p_captain));
            }
        }

        private void RefreshUnlockedCaptainList()
        {
            m_unlockedCaptainList.Clear();

            for (int i = 0; i < CaptainList.Count; i++)
            {
                m_unlockedCaptainList.Add(ProfileFacade.HasCaptain(CaptainList[i]));
            }
        }

        private void RefreshCaptainLevelList()
        {
            m_captainLevelList.Clear();

            for (int i = 0; i < CaptainList.Count; i++)
            {
                m_captainLevelList.Add(ProfileFacade.GetCaptainLevel(CaptainList[i]));
            }
        }

        private void OnCaptainSelected(CharacterModel p_captain)
        {
            // The old captain is read before SetCharacter overwrites it, because the comparison
            // decides whether the voice-over plays.
            CharacterModel oldCaptain = m_teamData.TeamFormation.Captain;
            m_teamData.TeamFormation.SetCharacter(TeamPosition.Captain, p_captain);
            ShowCaptain(p_captain, oldCaptain != p_captain); // Play the voice over only when switching captains
        }

        private void ShowCaptain(CharacterModel p_captain, bool p_playVO, bool p_updateVisualsButton = true)
        {
            // Picks the alternate look only when there is an opposing team and the uniform rule
            // says its captain clashes with this one.
            bool withVisor = (m_teamData.OtherTeamData != null) && SecondaryUniformData.ShouldUseSecondaryUniform(p_captain, m_teamData.OtherTeamData.TeamFormation.Captain);
            bool unlocked = ProfileFacade.HasCaptain(p_captain);

            int price = ProgressionData.Instance.GetCaptainData(p_captain).UnlockPrice;
            int coins = ProfileFacade.GetTotalCoins();

            PortraitComponent.ShowCaptain(p_captain);
            ModelComponent.ShowCaptain(p_captain, withVisor, !unlocked, price, coins);
            StatsComponent.ShowCaptainStats(new CaptainStatsData(p_captain), true);

            // The last flag follows the owned state, so the flow buttons change between a locked
            // and an unlocked captain.
            ScreensManager.EnableFlowButtons(true, true, unlocked);

            // Voice and cheer play only for an owned captain and only on a real switch.
            if (unlocked && p_playVO)
            {
                PlayCaptainSelectionVO(p_captain);
                PlaySelectedCaptainCheer();
            }

            // Stops any pending delayed show so the button reflects this captain right away.
            if (HideVisualsButtonIfCaptainLocked && p_updateVisualsButton)
            {
                if (m_visualButtonCR != null)
                {
                    StopCoroutine(m_visualButtonCR);
                }

                if (unlocked)
                {
                    ShowVisualsButton();
                }
                else
                {
                    HideVisualsButton();
                }
            }
        }

        private void OnActionExecuted(ActionEntry p_entry)
        {
            if (p_entry.Action == ENavigationAction.Next)
            {
            }
        }

        private void PlaySelectedCaptainCheer()
        {
            // Reads the captain from the formation, which OnCaptainSelected has already set to the
            // one being shown.
            DoctorAudio.Play(SoundNameFacade.Cheer.GetCaptainSelectedCheer(m_teamData.TeamFormation.Captain));
        }

        private void PlayCaptainSelectionVO(CharacterModel p_captain)
        {
            if (CharacterEnums.IsCaptain(p_captain))
            {
                // Stops the previous voice line first so two captain lines never overlap.
                m_currentSound.Stop();
                m_currentSound = DoctorAudio.Play(SoundNameFacade.VoiceOver.GetCaptainMainMenuSelectVO(p_captain));
            }
        }

        private void ShowVisualsButton()
        {
            m_view.ShowButton(VisualsButtonArea, VisualsButtonIndex);
        }

        private void HideVisualsButton()
        {
            m_view.HideButton(VisualsButtonArea, VisualsButtonIndex);
        }
    }
}
