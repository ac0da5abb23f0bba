/*
 * Fills one team's HUD header when match setup finishes: club badge, "name - level" label, captain
 * level and captain portrait. Where the data comes from depends on who controls Team. The local
 * profile is used for the local player, the shared match info for a remote player, and nothing for
 * AI. Club, level or captain level left at -1 hides the matching element. The portrait is set in
 * every case from the team's captain character.
 */
using UnityEngine;
using UnityEngine.UI;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Profile.View;
using static Branevia.SuperstarSoccer.Signals.Match;
using Branevia.SuperstarSoccer.Utilities;
using Branevia.SuperstarSoccer.UI.CharacterVariation;

namespace Branevia.SuperstarSoccer.UI.Ingame.Component
{
  public class HUDPlayerInfoView: MonoBehaviour
  {
    public FieldSide Team;

    public Image ClubSprite;
    public Text PlayerNameAndLevelLabel;
    public Text CaptainLevelLabel;
    public GameObject CaptainLevelBG;

    public CharacterPortrait CaptainPortrait;

    void Awake()
    {
      OnMatchSetupFinished.AddListener(HandleMatchStart);
    }

    void OnDestroy()
    {
      OnMatchSetupFinished.RemoveListener(HandleMatchStart);
    }

    void HandleMatchStart()
    {
      // This captain is used only to look up the local player's captain level.
      var captain = Team == FieldSide.Left ? MatchController.LeftSideCaptain : MatchController.RightSideCaptain;

      int clubId = -1; //I am using an integer here instead of an enum so I can hide the element if I give a negative number instead of an invalid enum value.
      string name = string.Empty;
      int level = -1;
      int captainLevel = -1;

      if ((Team == FieldSide.Left && MatchController.LeftTeamControl == TeamControl.LocalPlayer) || (Team == FieldSide.Right && MatchController.RightTeamControl == TeamControl.LocalPlayer))
      {
        // Without an online account, the local player gets a generic name and no club or captain
        // level. The player level is still read, so the name label still shows.
        if(ProfileFacade.HasOnlineAccount())
        {
          clubId = (int)ProfileFacade.GetPlayerClubID();
          name = ProfileFacade.GetPlayerName(true);
          captainLevel = ProfileFacade.GetCaptainLevel(captain);
        }
        else
        {
          name = LocalizationFacade.GetGenericPlayerName();
        }

        level = ProfileFacade.GetPlayerLevel();
      }
      else if((Team == FieldSide.Left && MatchController.LeftTeamControl == TeamControl.RemotePlayer) || (Team == FieldSide.Right && MatchController.RightTeamControl == TeamControl.RemotePlayer))
      {
        GameFlow.Model.MatchInfo matchInfo = GameFlowFacade.GetMatchInfo();
        GameFlow.Model.MatchInfo.Player player = matchInfo.GetPlayer(Team);

        clubId = (int)player.Club;
        name = LocalizationFacade.GetLocalizedPlayerName(player.Name);
        level = player.PlayerLevel;
        captainLevel = matchInfo.GetTeam(Team).Formation.CaptainLevel;
      }
      else if((Team == FieldSide.Left && MatchController.LeftTeamControl == TeamControl.AI) || (Team == FieldSide.Right && MatchController.RightTeamControl == TeamControl.AI))
      {
        //Hide captain level!
        captainLevel = -1;
      }

      // For an AI team all three stay -1, so only the captain portrait remains visible.
      bool isDisplayingClub = (clubId != -1);
      bool isDisplayingLevel = (level != -1);
      bool isDisplayingCaptain = (captainLevel != -1);

      ClubSprite.gameObject.SetActive(isDisplayingClub);
      if(isDisplayingClub)
      {
        // The third argument is true only when this club id equals the current champion club.
        ClubSprite.sprite = MainMenuSprites.GetClubSprite((EPlayerClub)clubId, true, ProfilePlatformSync.GetCurrentChampionClub() == clubId);
      }

      PlayerNameAndLevelLabel.gameObject.SetActive(isDisplayingLevel);
      if(isDisplayingLevel)
      {
        // The name appears only together with a known level; a level with an empty name shows as "
        // - " followed by the number.
        PlayerNameAndLevelLabel.text = name + " - " + level;
      }

      CaptainLevelLabel.gameObject.SetActive(isDisplayingCaptain);
      CaptainLevelBG.SetActive(isDisplayingCaptain);
      if(isDisplayingCaptain)
      {
        CaptainLevelLabel.text = captainLevel.ToString();
      }

      // The portrait is set whatever the control type, including for AI teams.
      var captainActor = MatchController.GetTeamCharacters(Team).Captain;
      CaptainPortrait.SetCharacter(captainActor.Model);
    }
  }
}
