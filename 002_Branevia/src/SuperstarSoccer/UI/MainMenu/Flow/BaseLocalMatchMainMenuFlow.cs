/*
 * Runs a local match setup as a fixed five-step screen list: captain then team for the left side,
 * captain then team for the right side, then stadium. Each step's show callback finalises the
 * previous step's choice. For a locally controlled right team, the callbacks switch UI input
 * between player 0 and player 1 in both directions. Finishing passes formations, control types and
 * stadium to the game flow facade, clears the other mode flags and loads the game.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
	using System.Collections.Generic;
	using GameFlow.Facade;
	using Input;
	using Match;
	using Model;
	using Screen;

	public class BaseLocalMatchMainMenuFlow : LinearMainMenuFlow
	{
		private BuildTeamData m_leftTeamData;
		private BuildTeamData m_rightTeamData;
		/// <summary>
		/// The stadium step starts at AdventureTime, which stays the choice unless a different
		/// owned stadium is picked.
		/// </summary>
		private StadiumSelectData m_stadiumData;

		private List<FlowScreenData> m_flowList;

		protected override List<FlowScreenData> _screenList
		{
			get { return m_flowList; }
		}

		protected BaseLocalMatchMainMenuFlow(BuildTeamData p_leftTeamData, BuildTeamData p_rightTeamData)
		{
			m_leftTeamData = p_leftTeamData;
			m_rightTeamData = p_rightTeamData;
			m_stadiumData = new StadiumSelectData(StadiumModel.AdventureTime);
			m_rightTeamData.OtherTeamData = m_leftTeamData;

			m_flowList = new List<FlowScreenData>();

			m_flowList.Add(new FlowScreenData(EScreenType.SelectCaptain, ScreenFlowButtons.BackAndNext, m_leftTeamData));
			// Showing the left team screen completes the left captain choice.
			m_flowList.Add(new FlowScreenData(EScreenType.SelectTeam, ScreenFlowButtons.BackAndNext, m_leftTeamData, () => CaptainSelectionFinished(m_leftTeamData, FieldSide.Left)));
			// Showing this screen completes the left team choice and gives input to player 1 when
			// the right team is local. The second callback sets player 0 again.
			m_flowList.Add(new FlowScreenData(EScreenType.SelectCaptain, ScreenFlowButtons.BackAndNext, m_rightTeamData,
																							() =>
																							{
																								TeamSelectionFinished(m_leftTeamData, FieldSide.Left);

																								if(p_rightTeamData.TeamControl == TeamControl.LocalPlayer)
																								{
																									UIInputManager.CurrentPlayer = 1;
																								}
																							}, () =>
																							{
																								if(p_rightTeamData.TeamControl == TeamControl.LocalPlayer)
																								{
																									UIInputManager.CurrentPlayer = 0;
																								}
																							}));
			m_flowList.Add(new FlowScreenData(EScreenType.SelectTeam, ScreenFlowButtons.BackAndNext, m_rightTeamData, () => CaptainSelectionFinished(m_rightTeamData, FieldSide.Right)));
			// Showing the stadium screen completes the right team choice and returns input to
			// player 0. The second callback gives it back to player 1.
			m_flowList.Add(new FlowScreenData(EScreenType.SelectStadium, ScreenFlowButtons.BackAndPlay, m_stadiumData,
																				() =>
																				{
																					TeamSelectionFinished(m_rightTeamData, FieldSide.Right);
																					
																					if(p_rightTeamData.TeamControl == TeamControl.LocalPlayer)
																					{
																						UIInputManager.CurrentPlayer = 0;
																					}
																				}, () =>
																				{
																					if(p_rightTeamData.TeamControl == TeamControl.LocalPlayer)
																					{
																						UIInputManager.CurrentPlayer = 1;
																					}
																				}));
		}

		protected override void OnFinishFlow()
		{
			GameFlowFacade.SetTeamFormation(FieldSide.Left, m_leftTeamData.TeamFormation);
			GameFlowFacade.SetTeamControl(FieldSide.Left, m_leftTeamData.TeamControl);
			GameFlowFacade.SetTeamFormation(FieldSide.Right, m_rightTeamData.TeamFormation);
			GameFlowFacade.SetTeamControl(FieldSide.Right, m_rightTeamData.TeamControl);

			GameFlowFacade.SetStadium(m_stadiumData.StadiumModel, true);
			// Clears the mode flags so that the match loads as a plain local match.
			GameFlowFacade.IsChampionshipMatch = false;
			GameFlowFacade.IsTrainingMode = false;
			GameFlowFacade.IsOnboardingMode = false;

			GameFlowFacade.LoadGame();
		}
	}
}
