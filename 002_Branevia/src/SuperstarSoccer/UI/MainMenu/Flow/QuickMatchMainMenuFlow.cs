/*
 * Runs a two-screen quick match menu, captain then team. Play sets up a match against an AI with a
 * random captain in a random owned stadium. The player's team data is static, kept from the first
 * instance, so later quick matches start from the last choices.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Balance.Character;
    using GameFlow.Facade;
    using Match;
    using Profile;
    using Screen;
    using System.Collections.Generic;
    using UI.MainMenu.Model;
    using Utilities;

    public class QuickMatchMainMenuFlow : LinearMainMenuFlow
    {
        private List<FlowScreenData> m_flowList;
        private static BuildTeamData m_playerTeamData;

        protected override List<FlowScreenData> _screenList { get { return m_flowList; } }

        /***************************************************************************/
        // Public Interface

        public QuickMatchMainMenuFlow() : base()
        {
            if (m_playerTeamData == null)
                m_playerTeamData = new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.YourTeam);

            m_flowList = new List<FlowScreenData>();

            m_flowList.Add(new FlowScreenData(EScreenType.SelectCaptain, ScreenFlowButtons.BackAndNext, m_playerTeamData));
            // The captain is committed when the team screen appears, replacing the formation if
            // the captain changed and saving it as the default.
            m_flowList.Add(new FlowScreenData(EScreenType.SelectTeam, ScreenFlowButtons.BackAndPlay, m_playerTeamData, p_onShow: () => { CaptainSelectionFinished(m_playerTeamData); }));
        }

        /***************************************************************************/
        // Protected

        protected override void OnFinishFlow()
        {
            // The left side gets the player's team and control.
            GameFlowFacade.SetTeamFormation(FieldSide.Left, m_playerTeamData.TeamFormation);
            GameFlowFacade.SetTeamControl(FieldSide.Left, m_playerTeamData.TeamControl);

            // A random captain from AllCaptains is wrapped in a formation only so RandomizeAITeam,
            // which keeps just the captain, can build the opponent.
            TeamFormation captainFormation = new TeamFormation(Branevia.Utilities.RandomTools.GetRandomItem(CharacterEnums.AllCaptains));

            GameFlowFacade.SetTeamFormation(FieldSide.Right, RandomizeAITeam(captainFormation));
            GameFlowFacade.SetTeamControl(FieldSide.Right, TeamControl.AI);
            // The stadium is picked at random from those the profile owns, with true passed.
            GameFlowFacade.SetStadium(ProfileFacade.GetRandomOwnedStadium(), true);
            GameFlowFacade.IsChampionshipMatch = false;
            GameFlowFacade.IsTrainingMode = false;
            GameFlowFacade.IsOnboardingMode = false;
            GameFlowFacade.LoadGame();
        }
    }
}
