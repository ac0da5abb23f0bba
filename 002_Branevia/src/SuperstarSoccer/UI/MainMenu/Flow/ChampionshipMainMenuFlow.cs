/*
 * Runs the championship menu by picking one of four screen lists from the state of the saved
 * championship, then letting LinearMainMenuFlow step through the chosen list. StartFlow loads a
 * championship if none is held, then picks the list and resets the index. With no championship,
 * showing the brackets screen creates one and switches to the continue list. A team-edit screen
 * outside every list is opened and closed through HandleShowScreen and HandleCloseScreen, which
 * write the edited formation into the championship. Finishing loads the player's next championship
 * match, and cancelling a finished championship resets it.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Common.Controller;
    using GameFlow.Facade;
    using GameFlow.Model;
    using Match;
    using Profile;
    using Screen;
    using System;
    using System.Collections.Generic;
    using UI.MainMenu.Model;
    using UnityEngine;

    public class ChampionshipMainMenuFlow : LinearMainMenuFlow
    {
        private List<FlowScreenData> m_hasChampionshipList = new List<FlowScreenData>();
        private List<FlowScreenData> m_noChampionshipList = new List<FlowScreenData>();
        private List<FlowScreenData> m_championshipVictoryList = new List<FlowScreenData>();
        private List<FlowScreenData> m_championshipDefeatList = new List<FlowScreenData>();
        private List<FlowScreenData> m_flowList;
        /// <summary>
        /// Static, so it is built from the profile default only by the first instance; every later
        /// instance of this flow shares it, along with any edits made to it.
        /// </summary>
        private static BuildTeamData m_playerTeamData;

        protected override List<FlowScreenData> _screenList { get { return m_flowList; } }

        /***************************************************************************/
        // Public Interface

        public ChampionshipMainMenuFlow() : base()
        {
            if (m_playerTeamData == null)
                m_playerTeamData = new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.YourTeam);

            CreateFlows();
        }

        public override void StartFlow()
        {
            // After a played championship match, the Title and ChooseGameMode screens are stacked
            // before the flow shows its own first screen.
            if (GameFlowFacade.HasInformationFlag(EScreenInformation.PlayedChampionshipMatch))
            {
                ScreensManager.StackScreens(EScreenType.Title, EScreenType.ChooseGameMode);
            }

            if (GameFlowFacade.Championship == null)
            {
                // LoadChampionship runs before SelectFlowList reads Championship; if loading still
                // leaves it null, the create list is chosen.
                GameFlowFacade.LoadChampionship();
            }

            SelectFlowList();

            base.StartFlow();
        }

        /***************************************************************************/
        // Protected

        private void CreateFlows()
        {
            // The edit button goes in the centre slot between Back and Play and targets
            // ChampionshipSelectTeam, a screen HandleShowScreen handles with the shared team data.
            FlowButtonSetup editTeamButton = new FlowButtonSetup(EFlowButton.EditTeam, new ActionEntry()
            {
                Action = ENavigationAction.GoToScreen,
                TargetScreen = EScreenType.ChampionshipSelectTeam
            });

            ScreenFlowButtons backAndEditPlayButtons = ScreenFlowButtons.BackAndPlay;
            backAndEditPlayButtons.CenterButton = editTeamButton;

            FlowButtonSetup backButton = new FlowButtonSetup(EFlowButton.Back, new ActionEntry()
            {
                Action = ENavigationAction.CustomAction,
                CustomAction = ECustomAction.BackToMenu
            });

            // Back fires the BackToMenu action and the right slot is empty, so the defeat brackets
            // screen offers no way to advance.
            ScreenFlowButtons backAndNAJButtons = new ScreenFlowButtons(backButton, FlowButtonSetup.None);

            // Create the championship
            m_noChampionshipList.Add(new FlowScreenData(EScreenType.SelectCaptain, ScreenFlowButtons.BackAndNext, m_playerTeamData));
            // The captain is committed when the team screen appears, so CaptainSelectionFinished
            // can replace the formation with the new captain's default before the team is picked.
            m_noChampionshipList.Add(new FlowScreenData(EScreenType.SelectTeam, ScreenFlowButtons.BackAndNext, m_playerTeamData, p_onShow: () => { CaptainSelectionFinished(m_playerTeamData); }));
            // Showing the brackets saves the team, creates the championship and swaps m_flowList
            // to the continue list at index 0. That list's only entry is the same brackets screen,
            // so Play then moves the index to 1, which equals Count, and finishes the flow. Back
            // moves it to -1 and cancels the flow instead of returning to team selection.
            m_noChampionshipList.Add(new FlowScreenData(EScreenType.ChampionshipBrackets, backAndEditPlayButtons, p_onShow: () => { TeamSelectionFinished(m_playerTeamData); CreateChampionshipCallback(); }));

            // Continue the championship
            m_hasChampionshipList.Add(new FlowScreenData(EScreenType.ChampionshipBrackets, backAndEditPlayButtons));

            // End of the championship
            m_championshipVictoryList.Add(new FlowScreenData(EScreenType.ChampionshipBrackets, ScreenFlowButtons.Next));
            m_championshipVictoryList.Add(new FlowScreenData(EScreenType.ChampionshipTrophy, ScreenFlowButtons.Next));
            m_championshipVictoryList.Add(new FlowScreenData(EScreenType.ChampionshipStandings, ScreenFlowButtons.Next));
            m_championshipVictoryList.Add(new FlowScreenData(EScreenType.ChampionshipRewards, ScreenFlowButtons.None));

            m_championshipDefeatList.Add(new FlowScreenData(EScreenType.ChampionshipBrackets, backAndNAJButtons));
        }

        /// <summary>
        /// No championship gives the create list. A finished one with PlayerStanding above 0 gives
        /// the victory list, and with 0 or less the defeat list. An unfinished one gives the
        /// continue list. Every case restarts at index 0.
        /// </summary>
        private void SelectFlowList()
        {
            if (GameFlowFacade.Championship == null)
            {
                m_flowList = m_noChampionshipList;
            }
            else if (GameFlowFacade.Championship.IsFinished)
            {
                if (GameFlowFacade.Championship.PlayerStanding > 0)
                {
                    m_flowList = m_championshipVictoryList;
                }
                else
                {
                    m_flowList = m_championshipDefeatList;
                }
            }
            else
            {
                m_flowList = m_hasChampionshipList;
            }
            _flowIndex = 0;
        }

        private void CreateChampionshipCallback()
        {
            // The SelectCaptain screen opened at the start of this flow is closed, passing false,
            // before the championship is built from the chosen formation.
            ScreensManager.CloseScreen(EScreenType.SelectCaptain, false);
            GameFlowFacade.CreateChampionship(m_playerTeamData.TeamFormation);

            m_flowList = m_hasChampionshipList;
            _flowIndex = 0;
        }

        /***************************************************************************/
        // From BaseMainMenuFlow

        protected override bool HandleShowScreen(EScreenType p_screenType)
        {
            switch (p_screenType)
            {
                // Returning true tells the caller the request was handled here.
                case EScreenType.ChampionshipSelectTeam:
                    ScreensManager.ShowScreen(EScreenType.ChampionshipSelectTeam, m_playerTeamData);
                    return true;
            }

            return false;
        }

        protected override bool HandleCloseScreen(EScreenType p_screenType)
        {
            switch (p_screenType)
            {
                case EScreenType.ChampionshipSelectTeam:
                    // Championship is dereferenced without a null check, so this screen must only
                    // close while a championship exists. The edited formation goes into it and is
                    // also saved as the profile default.
                    ScreensManager.CloseScreen(EScreenType.ChampionshipSelectTeam, true);
                    GameFlowFacade.Championship.SetPlayerTeam(m_playerTeamData.TeamFormation);
                    TeamSelectionFinished(m_playerTeamData);
                    return true;
            }

            return false;
        }

        protected override void OnFinishFlow()
        {
            // The next match is read from the championship and its listeners are registered before
            // the match is set up and the mode flags are set, ahead of LoadGame.
            MatchInfo nextPlayerMatch = GameFlowFacade.Championship.GetNextPlayerMatch();
            GameFlowFacade.SetupChampionshipMatchListeners();
            GameFlowFacade.SetupChampionshipMatch(nextPlayerMatch);
            GameFlowFacade.IsChampionshipMatch = true;
            GameFlowFacade.IsTrainingMode = false;
            GameFlowFacade.IsOnboardingMode = false;
            GameFlowFacade.LoadGame();
        }

        protected override void OnCancelFlow(bool p_showNextScreen)
        {
            base.OnCancelFlow(p_showNextScreen);
            // The base call closes the list's first screen. A finished championship, won or lost,
            // is then reset so the next start builds a new one.
            if (GameFlowFacade.Championship != null && GameFlowFacade.Championship.IsFinished)
            {
                // Is closing a championship
                GameFlowFacade.ResetChampionship();
            }
        }
    }
}
