/*
 * Shows the end-of-championship rewards. On spawn it takes the current championship, or builds a
 * finished simulated one from the inspector's place and captain when there is none or simulation
 * is asked for. It then sets the captain for stats and customization and starts the reward
 * sequence. When the view reports it is ready to submit, results are written to the profile only
 * for a real championship, and then the view continues.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using Branevia.SuperstarSoccer.UI.MainMenu.View.Championship;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
    public class ChampionshipRewardsScreenController : BaseScreenController
    {
        /// <summary>
        /// Inspector test settings; SimulateVictory is cleared on every enable, so it never carries
        /// over from an earlier showing.
        /// </summary>
        public bool SimulateVictory = false;
        public int SimulatedPlace = 1;
        public CharacterModel SimulatedCaptain = CharacterModel.Finn;
        public ChampionshipRewardsScreenView RewardsView;

        protected override void OnEnable()
        {
            base.OnEnable();

            SimulateVictory = false;

            RewardsView.OnReadyToSubmit.AddListener(HandleReadyToSubmit);
        }

        protected override void OnDisable()
        {
            base.OnDisable();

            RewardsView.OnReadyToSubmit.RemoveListener(HandleReadyToSubmit);
        }

        protected override void OnScreenSpawned(Model.BaseScreenData p_data)
        {
            base.OnScreenSpawned(p_data);

            SinglePlayerChampionshipController champMdl = GameFlowFacade.Championship;

            if (GameFlowFacade.Championship == null || SimulateVictory)
            {
                Debug.LogWarning("[ChampionshipRewardsScreenController::OnScreenSpawned] Simulating championship because wrong flow or asked to.");
                champMdl = SinglePlayerChampionshipController.GetSimulatedFinishedChampionship(SimulatedPlace,SimulatedCaptain);
            }

            CaptainStatsComponent.SetCaptain(champMdl.PlayerTeam.Captain);
            // Stored so a later customization screen opens on the captain who played this
            // championship.
            GameFlowFacade.CustomizeThisCaptain = champMdl.PlayerTeam.Captain;

            RewardsView.StartRewardingSequence(champMdl);
        }

        private void HandleReadyToSubmit()
        {
            SinglePlayerChampionshipController champ = GameFlowFacade.Championship;
            // Simulated runs never reach the profile, because only the live GameFlowFacade
            // championship is submitted.
            if (champ != null)
                ProfileFacade.ProcessChampionshipFinished((int)champ.PlayerStanding, champ.PlayerTeam.Captain);
            RewardsView.Continue();
        }

        protected override void OnScreenDespawned()
        {
            base.OnScreenDespawned();
            // Fades out the trophy sound that ChampionshipTrophyScreenController started and
            // stored in its static field.
            ChampionshipTrophyScreenController.TrophyAudio.FadeOutAndStop(1f);
        }

        protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
        {
            base.OnCustomAction(p_action, p_sender);

            switch (p_action)
            {
                case ECustomAction.BackToMenu:
                    // Both exits clear the championship first; going to trophies cancels the flow
                    // with false and then opens the trophy collection.
                    GameFlowFacade.ResetChampionship();
                    MainMenuFlowManager.CancelFlow(true);
                    break;

                case ECustomAction.GoToTrophies:
                    GameFlowFacade.ResetChampionship();
                    MainMenuFlowManager.CancelFlow(false);
                    ScreensManager.ShowScreen(EScreenType.TrophyCollection);
                    break;
            }
        }
    }
}
