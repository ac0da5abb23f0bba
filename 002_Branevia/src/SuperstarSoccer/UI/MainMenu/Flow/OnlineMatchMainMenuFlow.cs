/*
 * Runs the online, LAN or friend match menu as a linear flow while matchmaking runs in the
 * background. For non-automatic matchmaking types the list opens with a friend-choice screen;
 * captain selection, team selection and a waiting screen follow for every type. Matchmaking starts
 * once the first screen is shown and is aborted on cancel. Stepping back out of captain selection
 * with a non-automatic type aborts matchmaking and starts it again. The team screens push the
 * chosen formation to GameFlowFacade for the local side, and finishing loads the game.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Common.Controller;
    using GameFlow.Facade;
    using Match;
    using Network;
    using Profile;
    using Screen;
    using SocialFeatures;
    using System;
    using System.Collections.Generic;
    using UI.MainMenu.Model;
    using Utilities;

    public class OnlineMatchMainMenuFlow : LinearMainMenuFlow
    {
        private List<FlowScreenData> m_flowList;
        private BuildTeamData m_myTeamData;
        private Matchmaker.MatchmakingType m_matchmakingType;

        protected override List<FlowScreenData> _screenList { get { return m_flowList; } }

        /***************************************************************************/
        // Public Interface

        public OnlineMatchMainMenuFlow(Matchmaker.MatchmakingType p_matchmakingType)
        {
            m_myTeamData = new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.YourTeam);
            m_matchmakingType = p_matchmakingType;

            m_flowList = new List<FlowScreenData>();

            if (!Matchmaker.IsAutomaticMatchmaking(p_matchmakingType))
            {
                FlowButtonSetup selectButton = new FlowButtonSetup(EFlowButton.Next, new ActionEntry()
                {
                    Action = ENavigationAction.CustomAction,
                    CustomAction = ECustomAction.SelectMultiplayerGame
                });

                // Starts from the plain Back layout and puts a Next-styled button in the right
                // slot that fires the SelectMultiplayerGame custom action instead of simply
                // advancing.
                ScreenFlowButtons backAndSelectButtons = ScreenFlowButtons.Back;
                backAndSelectButtons.RightButton = selectButton;

                m_flowList.Add(new FlowScreenData(EScreenType.ChooseAFriendToPlay, backAndSelectButtons));
            }

            m_flowList.Add(new FlowScreenData(EScreenType.SelectCaptain, ScreenFlowButtons.BackAndNext, p_data: m_myTeamData, p_onReturn: () => { ResetMatchmakingForFriendsFlow(); }));
            // The formation is applied when team selection opens and again when the waiting screen
            // opens, so edits made on the team screen reach GameFlowFacade.
            m_flowList.Add(new FlowScreenData(EScreenType.SelectTeam, ScreenFlowButtons.BackAndNext, p_data: m_myTeamData, p_onShow: () => { UpdateTeamInfo(); }));
            m_flowList.Add(new FlowScreenData(EScreenType.WaitingForOpponent, ScreenFlowButtons.Back, p_onShow: () => { UpdateTeamInfo(); }));

            // Initial setup(run only once)
            GameFlowFacade.SetTeamControl(FieldSide.Mine, TeamControl.LocalPlayer);
        }

        /***************************************************************************/
        // Private Interface

        private void UpdateTeamInfo()
        {
            // Saved as the left-side default, then items are filled for the Mine side before its
            // formation is set.
            SaveDefaultTeamToProfile(m_myTeamData, FieldSide.Left);
            GameFlowFacade.FillItems(FieldSide.Mine);
            GameFlowFacade.SetTeamFormation(FieldSide.Mine, m_myTeamData.TeamFormation);
        }

        private void ResetMatchmakingForFriendsFlow()
        {
            if (!Matchmaker.IsAutomaticMatchmaking(m_matchmakingType))
            {
                // Cancel matchmaking and start over.
                Matchmaker.AbortMatchmaking();
                // The new matchmaking request is deferred through InvokeLater rather than issued
                // right after the abort.
                Branevia.Utilities.CoroutineTools.InvokeLater(null, () => { Matchmaker.Matchmake(m_matchmakingType); });
            }
        }

        public override void StartFlow()
        {
            // Online friend play needs social authentication. Without it a popup is shown and the
            // flow is cancelled through the manager, which also clears it; no screen is shown and
            // matchmaking never starts.
            if (m_matchmakingType == Matchmaker.MatchmakingType.OnlineFriend
               && SocialManager.AuthenticationStatus != SocialManager.EAuthenticationStatus.Authenticated)
            {
                // Show popup
                GenericPopupController.DialogTypes popup = GenericPopupController.DialogTypes.PlayWithFriendsErrorGooglePlay;
                GenericPopupController.CallDialog(popup);

                // Cancel flow
                MainMenuFlowManager.CancelFlow();
                return;
            }

            // The first screen is shown before matchmaking begins.
            base.StartFlow();

            Matchmaker.Matchmake(m_matchmakingType);
        }

        protected override void OnCancelFlow(bool p_showNextScreen)
        {
            base.OnCancelFlow(p_showNextScreen);

            Matchmaker.AbortMatchmaking();
        }

        protected override void OnFinishFlow()
        {
            // Only mode flags are set here, since the local formation was already applied by
            // UpdateTeamInfo.
            GameFlowFacade.IsChampionshipMatch = false;
            GameFlowFacade.IsTrainingMode = false;
            GameFlowFacade.IsOnboardingMode = false;
            GameFlowFacade.LoadGame();
        }
    }
}
