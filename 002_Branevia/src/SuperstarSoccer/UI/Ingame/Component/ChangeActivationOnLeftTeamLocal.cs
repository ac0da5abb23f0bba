/*
 * Once, at Start, activates or deactivates its GameObject according to which field side the local
 * player controls, with ActiveOnLeftTeamLocal choosing which side it is visible for.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  public class ChangeActivationOnLeftTeamLocal: MonoBehaviour
  {
    public bool ActiveOnLeftTeamLocal;

    private void Start()
    {
      if (ActiveOnLeftTeamLocal)
      {
        gameObject.SetActive(IsLocalTeamOnTheLeft());
      }
      else
      {
        gameObject.SetActive(!IsLocalTeamOnTheLeft());
      }
    }

    /// <summary>
    /// When neither team is under local control, the left side is assumed and the method returns
    /// true.
    /// </summary>
    public static bool IsLocalTeamOnTheLeft()
    {
      GameFlow.Model.MatchInfo matchInfo = GameFlowFacade.GetMatchInfo();
      if (matchInfo.GetTeam(FieldSide.Left).Control == TeamControl.LocalPlayer)
      {
        return true;
      }
      else if (matchInfo.GetTeam(FieldSide.Right).Control == TeamControl.LocalPlayer)
      {
        return false;
      }
      else
        return true;
    }
  }
}
