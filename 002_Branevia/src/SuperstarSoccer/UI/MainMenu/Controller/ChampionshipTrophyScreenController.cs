/*
 * Shows the trophy for the player's final placing and starts the trophy sound. The championship
 * comes from the game flow or, when there is none or simulation is asked for, from a finished
 * simulation. The sound handle is kept in a static field so the rewards screen can fade it out
 * when it leaves.
 */
using Branevia.Utilities;
using Branevia.Sound;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Gameplay.Championship;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.SuperstarSoccer.UI.MainMenu.View.Championship;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	public class ChampionshipTrophyScreenController : BaseScreenController
    {
        /// <summary>
        /// Inspector test settings; SimulateVictory is cleared on every enable.
        /// </summary>
        public bool SimulateVictory = false;
        public int SimulatedPlace = 1;
        public CharacterModel SimulatedCaptain = CharacterModel.Finn;
        public ChampionshipTrophyView TrophyView;
        public string ChampionshipTrophyAudioName = "sfx_championship_trophy";

        /// <summary>
        /// Static so ChampionshipRewardsScreenController can reach it and fade it out; each spawn
        /// overwrites it.
        /// </summary>
        public static PlayingSound TrophyAudio;

		protected override void OnEnable()
		{
			base.OnEnable();

			SimulateVictory = false;
		}
		
		protected override void OnScreenSpawned(Model.BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);
			
			SinglePlayerChampionshipController champMdl = GameFlowFacade.Championship;
			
			if (GameFlowFacade.Championship == null || SimulateVictory)
			{
				Debug.LogWarning("[ChampionshipTrophyScreenController::OnScreenSpawned] Simulating championship because wrong flow or asked to.");
				champMdl = SinglePlayerChampionshipController.GetSimulatedFinishedChampionship(SimulatedPlace, SimulatedCaptain);
			}

            // The standing is clamped into 1 to 3, so for example a standing value of 5 shows
            // trophy 3 and a value of 0 shows trophy 1.
            int showIndex = Mathf.Clamp((int)champMdl.PlayerStanding, 1, 3);
            TrophyView.ShowCaptainTrophy(champMdl.PlayerTeam.Captain, showIndex);

            TrophyAudio = DoctorAudio.Play(ChampionshipTrophyAudioName);
        }

        private SinglePlayerChampionshipController GetSimulatedChampionship()
        {
            SinglePlayerChampionshipModel champMdl = SinglePlayerChampionshipModel.Create(16, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left));
            SinglePlayerChampionshipController champCrl = new SinglePlayerChampionshipController(champMdl);
            
            champCrl.SimulatePlayerVictory();
            champCrl.SimulatePlayerVictory();
            
            switch (SimulatedPlace)
            {
                case 1:
                    // Sim Finals victory
                    champCrl.SimulatePlayerVictory();
                    champCrl.SimulatePlayerVictory();
                    break;

                case 2:
                    // Sim Finals defeat
                    champCrl.SimulatePlayerVictory();
                    champCrl.SimulatePlayerLoss();
                    break;

                case 3:
                    // Sim Semifinals defeat
                    champCrl.SimulatePlayerLoss();
                    champCrl.SimulatePlayerVictory();
                    break;

                default:
                    champCrl.SimulatePlayerVictory();
                    champCrl.SimulatePlayerVictory();
                    break;
            }

            return champCrl;
        }
    }
}
