/*
 * Sets up a local two-player match flow in which both teams are locally controlled, each starting
 * from the player's saved default formation for its own field side.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Match;
    using Profile;
    using Screen;
    using UI.MainMenu.Model;

    public class LocalMultiplayerMatchMainMenuFlow : BaseLocalMatchMainMenuFlow
    {
        public LocalMultiplayerMatchMainMenuFlow()
            : base(new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.LeftTeam),
                   new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Right), TeamType.RightTeam))
        {
        }

    }
}
