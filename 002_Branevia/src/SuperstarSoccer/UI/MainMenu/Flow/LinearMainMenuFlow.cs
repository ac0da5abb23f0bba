/*
 * Steps through an ordered screen list supplied by a subclass, with _flowIndex as the position.
 * Next advances and shows the next screen, or finishes the flow once past the end. Back closes the
 * current screen and cancels the flow when stepping before the first. Each access reads
 * _screenList afresh, so a subclass can swap the list or the index mid-flow. Helpers save chosen
 * formations as profile defaults and replace a formation when its captain differs from the stored
 * default.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Common.Controller;
    using GameFlow.Facade;
    using GameFlow.Model;
    using Match;
    using Network;
    using Profile;
    using Screen;
    using System;
    using System.Collections.Generic;
    using UI.MainMenu.Model;
    using Utilities;

    public abstract class LinearMainMenuFlow : BaseMainMenuFlow
    {
        protected abstract List<FlowScreenData> _screenList { get; }
        /// <summary>
        /// Holds 0 to Count-1 while a screen is shown; it briefly reaches Count on finish or -1 on
        /// cancel.
        /// </summary>
        protected int _flowIndex;

        /***************************************************************************/
        // Public Interface

        protected LinearMainMenuFlow() : base()
        {
        }

        public override void StartFlow()
        {
            _flowIndex = 0;
            ShowCurrentScreen();
        }

        public override void RestartFlow()
        {
            // Closes the list's first screen, passing false, then starts again from index 0.
            ScreensManager.CloseScreen(_screenList[0].ScreenType, false);
            StartFlow();
        }

        protected override void OnCancelFlow(bool p_showNextScreen)
        {
            // Only the list's first screen is closed; p_showNextScreen is passed through
            // unchanged.
            ScreensManager.CloseScreen(_screenList[0].ScreenType, p_showNextScreen);
        }

        public override void OnNextButton()
        {
            // Example: with two screens, the index goes from 1 to 2, which equals Count, so
            // FinishFlow runs and no screen is shown.
            _flowIndex++;
            if (_flowIndex < _screenList.Count)
            {
                ShowCurrentScreen();
            }
            else
            {
                FinishFlow();
            }
        }

        public override void OnBackButton()
        {
            // The current screen is closed before the decrement, and no OnShow callback runs for
            // the screen that becomes current. From index 0 the index drops to -1 and the flow is
            // cancelled.
            HideCurrentScreen();
            _flowIndex--;
            if (_flowIndex < 0)
            {
                CancelFlow(true);
            }
        }

        /***************************************************************************/
        // Protected

        private void ShowCurrentScreen()
        {
            FlowScreenData current = _screenList[_flowIndex];
            // OnShow runs before the screen is shown, so a callback may change the data or swap
            // the list; the type, data and buttons already held in current are still the ones
            // used.
            current.OnShow();
            ScreensManager.ShowScreen(current.ScreenType, current.Data, current.FlowButtons);
        }

        private void HideCurrentScreen()
        {
            _screenList[_flowIndex].OnReturn();
            ScreensManager.CloseScreen(_screenList[_flowIndex].ScreenType, true);
        }

        protected void SaveDefaultTeamToProfile(BuildTeamData p_teamData, FieldSide p_team = FieldSide.Left)
        {
            // A local-player team is saved per field side; any other control saves the single AI
            // default and ignores p_team.
            if (p_teamData.TeamControl == TeamControl.LocalPlayer)
                SaveDefaultLocalTeamToProfile(p_team, p_teamData.TeamFormation);
            else
                SaveDefaultAITeamToProfile(p_teamData.TeamFormation);
        }

        protected void SaveDefaultLocalTeamToProfile(FieldSide p_team, TeamFormation p_formation)
        {
            ProfileFacade.SetDefaultTeamFormationForPlayer(p_team, p_formation);
        }

        protected void SaveDefaultAITeamToProfile(TeamFormation p_formation)
        {
            ProfileFacade.SetDefaultTeamFormationForAI(p_formation);
        }

        protected TeamFormation RandomizeAITeam(TeamFormation p_formation)
        {
            // Only the captain of p_formation is used; the result is a computer default formation
            // built for that captain with true passed.
            return DefaultFormations.GetComputerDefaultFormation(p_formation.Captain, true);
        }

        protected void CaptainSelectionFinished(BuildTeamData p_teamData, FieldSide p_team = FieldSide.Left)
        {
            // The chosen team is compared with the stored default for the same control and side.
            // If the captain matches, the formation, including any player edits, is kept and
            // simply saved again. If it differs, a local player gets the player default for that
            // captain and side, an AI team gets a randomized one, and any other control keeps its
            // formation.
            TeamFormation lastDefault = ProfileFacade.GetDefaultTeamFormation(p_teamData.TeamControl, p_team);
            // If the captain changes, we need to update the formation
            if (lastDefault.Captain != p_teamData.TeamFormation.Captain)
            {
                if (p_teamData.TeamControl == TeamControl.LocalPlayer)
                    p_teamData.TeamFormation = DefaultFormations.GetPlayerDefaultFormation(p_teamData.TeamFormation.Captain, p_team);
                else if (p_teamData.TeamControl == TeamControl.AI)
                    p_teamData.TeamFormation = RandomizeAITeam(p_teamData.TeamFormation);
            }

            SaveDefaultTeamToProfile(p_teamData, p_team);
        }

        protected void TeamSelectionFinished(BuildTeamData p_teamData, FieldSide p_team = FieldSide.Left)
        {
            SaveDefaultTeamToProfile(p_teamData, p_team);
        }
    }
}
