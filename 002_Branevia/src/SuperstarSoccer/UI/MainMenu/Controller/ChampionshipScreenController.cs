/*
 * Shows the championship bracket. On spawn it draws the bracket in its previous state and, 1.5
 * seconds later, moves it to the current state, playing the failed animation if the player was
 * disqualified. Without a live championship, or when simulation is asked for, it builds a previous
 * state and a copy that is one player victory further on. The leave button is shown only while the
 * championship is not finished, and giving up asks for confirmation before resetting and leaving
 * the flow.
 */
using Branevia.Utilities;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.View.Championship;

using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class ChampionshipScreenController : BaseScreenController
    {
        /// <summary>
        /// Inspector test settings; the flag is cleared on every enable.
        /// </summary>
        public bool SimulateChampionship = false;
        public ChampionshipStage SimulatedStage = ChampionshipStage.RoundOf16;
        public CharacterModel SimulatedCaptain = CharacterModel.Finn;
        public ChampionshipScreenView ScreenView;

        /// <summary>
        /// Static pair made by ExecuteSimulation; the current state is always a separate deep copy
        /// of the previous one.
        /// </summary>
        private static SinglePlayerChampionshipController m_simulatedPreviousChampState;
        private static SinglePlayerChampionshipController m_simulatedCurrentChampState;

        private void Awake()
        {
            ScreenView.Initialize();
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            SimulateChampionship = false;
        }

        protected override void OnScreenSpawned(Model.BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            SinglePlayerChampionshipController previousMdl = GameFlowFacade.LastChampionshipState;
            SinglePlayerChampionshipController currMdl = GameFlowFacade.Championship;

            if (GameFlowFacade.Championship == null || SimulateChampionship)
            {
                Debug.LogWarning("[ChampionshipScreenController::OnScreenSpawned] Simulating championship because wrong flow or asked to.");
                ExecuteSimulation();

                previousMdl = m_simulatedPreviousChampState;
                currMdl = m_simulatedCurrentChampState;
            }

            // Show or hide the leave buttons
            ScreenView.ShowLeaveButton(!currMdl.IsFinished);
            ScreenView.SetupRoundName(currMdl.CurrentStage);
            ScreenView.SetupBrackets(previousMdl, true);

            // The lambda keeps currMdl from this spawn, so the transition targets the state
            // captured here even if the facade changes during the delay.
            CoroutineTools.InvokeLater(new WaitForSeconds(1.5f), () => 
            {
                DoBracketsStateTransition(currMdl);
            });
        }

        private void DoBracketsStateTransition(SinglePlayerChampionshipController p_targetState)
        {
            // Passes false where the first draw passed true, which separates the animated update
            // from the initial setup.
            ScreenView.SetupBrackets(p_targetState, false);

            // A Disqualified standing means the player was knocked out, which plays the failed
            // animation.
            if (p_targetState.PlayerStanding == EPlayerStanding.Disqualified)
            {
                ScreenView.SetTrigger("Failed");
                ScreenView.SetupFailedCell(p_targetState.PlayerTeam.Captain);
            }
        }

        private void ExecuteSimulation()
        {
            // The previous state is built at SimulatedStage + 1 as the code requests it.
            m_simulatedPreviousChampState = SinglePlayerChampionshipController.GetSimulatedChampionship(SimulatedStage + 1, SimulatedCaptain);
            // The deep copy lets SimulatePlayerVictory advance the current state without changing
            // the previous one, so the bracket has a real difference to animate.
            m_simulatedCurrentChampState = DeepCopy.Copy(m_simulatedPreviousChampState);

            m_simulatedCurrentChampState.SimulatePlayerVictory();
        }

        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            base.OnCustomAction(p_action, p_sender);

            switch (p_action)
            {
                case ECustomAction.BackToMenu:
                    GameFlowFacade.ResetChampionship();
                    MainMenuFlowManager.CancelFlow(true);
                    break;

                case ECustomAction.GiveUpChampionship:
                    // Option 0 confirms leaving; any other choice keeps the championship as it is.
                    GenericPopupController.CallDialog(GenericPopupController.DialogTypes.LeaveChampionship, opt => 
                    {
                        if (opt == 0)
                        {
                            GameFlowFacade.ResetChampionship();
                            MainMenuFlowManager.CancelFlow(true);
                        }
                    });
                    break;
            }
        }
    }
}
