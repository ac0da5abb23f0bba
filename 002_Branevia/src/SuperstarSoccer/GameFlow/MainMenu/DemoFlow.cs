/*
 * Starts a match as soon as the object starts, using the stadium, control and formation values set
 * in the inspector. It marks the flow as normal, then passes the stadium and each side's control
 * and formation to GameFlowFacade. LoadGame is called last, after every setting is in place.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.GameFlow.MainMenu
{
    public class DemoFlow : MonoBehaviour
    {
        public StadiumModel Stadium;
        public TeamControl LeftControl;
        public TeamControl RightControl;
        public TeamFormation LeftTeam;
        public TeamFormation RightTeam;

        private void Start()
        {
            GameFlowFacade.IsNormalFlow = true;
            GameFlowFacade.SetStadium(Stadium, true);
            GameFlowFacade.SetTeamControl(FieldSide.Left, LeftControl);
            GameFlowFacade.SetTeamControl(FieldSide.Right, RightControl);
            GameFlowFacade.SetTeamFormation(FieldSide.Left, LeftTeam);
            GameFlowFacade.SetTeamFormation(FieldSide.Right, RightTeam);
            GameFlowFacade.LoadGame();
        }
    }
}
