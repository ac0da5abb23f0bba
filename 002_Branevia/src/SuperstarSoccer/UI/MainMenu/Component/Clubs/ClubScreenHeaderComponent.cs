/*
 * Shows a club header with season text, club icon, name, victory counts and palette-tinted
 * backgrounds, and cycles its animation. SetupClubHeader resets the animator and restarts a
 * countdown, and Update fires the Next trigger each time TransitionTime seconds run out.
 */
using Branevia.SuperstarSoccer.Input;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.Utilities;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs
{
  public class ClubScreenHeaderComponent : MonoBehaviour
  {
    public Animator HeaderAnimator;

    public Text SeasonLabel;
    public Image ClubIcon;
    public Text ClubNameLabel;
    public Text MyVictoriesCountLabel;
    public Text MySeasonVictoriesCountLabel;

    public List<Image> BackgroundImages = new List<Image>();

    public float TransitionTime = 5.0f;
    private float m_transitionCounter;

    public void SetupClubHeader(int p_season, int p_clubId, int p_myVictories, int p_mySeasonVictories )
    {
      MyVictoriesCountLabel.text = p_myVictories.ToString();
      MySeasonVictoriesCountLabel.text = p_mySeasonVictories.ToString();
      SeasonLabel.text = LocalizationFacade.GetClubSeasonText(p_season);

      var clubPalete = MenuClubPalettes.GetClubPalette( (EPlayerClub)p_clubId );
      // The third argument is true only when this club is the current champion club.
      ClubIcon.sprite = MainMenuSprites.GetClubSprite( ( EPlayerClub )p_clubId, false, ProfilePlatformSync.GetCurrentChampionClub() == p_clubId );
      ClubNameLabel.text = LocalizationFacade.GetClubName(p_clubId);


      for( int i = 0; i < BackgroundImages.Count; ++i ) 
      {
        BackgroundImages[i].color = clubPalete.ClubColor;
        BackgroundImages[i].material = clubPalete.ClubMaterial;
      }

      HeaderAnimator.SetTrigger( "Reset" );
      HeaderAnimator.SetBool( "Next", false );
      // Restarting the countdown gives a full TransitionTime before the first Next after setup;
      // before any setup the counter is zero, so the first Update fires Next at once.
      m_transitionCounter = TransitionTime;
    }

    private void Update()
    {
      m_transitionCounter -= Time.deltaTime;
      if( m_transitionCounter <= 0.0f )
      {
        // The counter is reset to the full time rather than added to, so any overshoot below zero
        // is dropped.
        m_transitionCounter = TransitionTime;
        HeaderAnimator.SetTrigger( "Next" );
      }
    }
  }
}
