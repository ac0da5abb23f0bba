namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
    using Match;
    using Profile;
    using Screen;
    using UI.MainMenu.Model;

    /// <summary>
    /// A match of the local player on the left against the AI on the right, each team starting from
    /// its saved profile default.
    /// </summary>
    public class CustomMatchMainMenuFlow : BaseLocalMatchMainMenuFlow
    {
        public CustomMatchMainMenuFlow()
            : base(new BuildTeamData(TeamControl.LocalPlayer, ProfileFacade.GetDefaultTeamFormation(TeamControl.LocalPlayer, FieldSide.Left), TeamType.YourTeam),
                   new BuildTeamData(TeamControl.AI, ProfileFacade.GetDefaultTeamFormation(TeamControl.AI, FieldSide.Right), TeamType.OpponentsTeam))
        {
        }
    }
}
