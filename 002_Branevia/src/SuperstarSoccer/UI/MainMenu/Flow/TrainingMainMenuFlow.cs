/*
 * Sets up training matches started from the main menu, and a fixed onboarding match that is
 * launched directly. An instance hands its base flow two team descriptions: the local player on
 * the left and the AI on the right, each using the profile's default formation for that side. When
 * the flow finishes, it marks the game as training and clears onboarding. DoOnboarding needs no
 * instance: it writes both formations, who controls each side, the stadium and all mode flags onto
 * GameFlowFacade, then loads the game.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using strange.extensions.signal.impl;
using UnityEngine;
using Branevia.SuperstarSoccer.Characters;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    /// <summary>
    /// The first team description passed to the base is the local player's team and the second is
    /// the opponent's, so the side given in each default-formation call must match its team type.
    /// </summary>
    public class TrainingMainMenuFlow : BaseLocalMatchMainMenuFlow
    {
        //-----------------------------------------------------------------------------------------
        //  Constructors
        //-----------------------------------------------------------------------------------------
        public TrainingMainMenuFlow()
            : base(
                new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.YourTeam),
                new BuildTeamData(TeamControl.AI, ProfileFacade.GetDefaultTeamFormation(TeamControl.AI, FieldSide.Right), TeamType.OpponentsTeam)
            )
        {
        }

        //-----------------------------------------------------------------------------------------
        //  Methods
        //-----------------------------------------------------------------------------------------

        protected override void OnFinishFlow()
        {
            // The flags are set after the base finish logic has run, so these values replace any
            // the base may have assigned.
            base.OnFinishFlow();

            GameFlowFacade.IsTrainingMode = true;

            // We do not want the game to be automatically in onboarding mode
            GameFlowFacade.IsOnboardingMode = false;
        }

        /// <summary>
        /// Static entry point that skips team building: every match setting is written straight
        /// onto GameFlowFacade before the load is triggered.
        /// </summary>
        public static void DoOnboarding()
        {

            // The constructor takes the captain, and each of the three child slots then gets a
            // character role and a minion name key.
            var leftTeamFormation = new TeamFormation(CharacterModel.Gumball);
            leftTeamFormation.SetCharacter(TeamPosition.Child1, CharacterModel.OffensiveKid);
            leftTeamFormation.SetMinionName(TeamPosition.Child1, "ben");
            leftTeamFormation.SetCharacter(TeamPosition.Child2, CharacterModel.DefensiveKid);
            leftTeamFormation.SetMinionName(TeamPosition.Child2, "jeff");
            leftTeamFormation.SetCharacter(TeamPosition.Child3, CharacterModel.PlaymakerKid);
            leftTeamFormation.SetMinionName(TeamPosition.Child3, "jen");
            // Formation and control are set separately for each field side, so both calls are
            // needed for the left team to be fully configured.
            GameFlowFacade.SetTeamFormation(FieldSide.Left, leftTeamFormation);
            GameFlowFacade.SetTeamControl(FieldSide.Left, TeamControl.LocalPlayer);

            // The right team uses the same three kid roles as the left, but its playmaker and
            // defensive kids are swapped between Child2 and Child3.
            var rightTeamFormation = new TeamFormation(CharacterModel.Steven);
            rightTeamFormation.SetCharacter(TeamPosition.Child1, CharacterModel.OffensiveKid);
            rightTeamFormation.SetMinionName(TeamPosition.Child1, "mike");
            rightTeamFormation.SetCharacter(TeamPosition.Child2, CharacterModel.PlaymakerKid);
            rightTeamFormation.SetMinionName(TeamPosition.Child2, "alex");
            rightTeamFormation.SetCharacter(TeamPosition.Child3, CharacterModel.DefensiveKid);
            rightTeamFormation.SetMinionName(TeamPosition.Child3, "carol");


            GameFlowFacade.SetTeamFormation(FieldSide.Right, rightTeamFormation);
            GameFlowFacade.SetTeamControl(FieldSide.Right, TeamControl.AI);

            GameFlowFacade.SetStadium(StadiumModel.RegularShow, true);


            // Unlike OnFinishFlow, this path turns onboarding on together with training and normal
            // flow, and records Training as the last flow type.
            GameFlowFacade.IsOnboardingMode = true;
            GameFlowFacade.IsTrainingMode = true;
            GameFlowFacade.IsNormalFlow = true;
            GameFlowFacade.LastFlowType = EFlowType.Training;

            // The load comes last, after every team, stadium and flag setting above is in place.
            GameFlowFacade.LoadGame();
        }
    }
}
