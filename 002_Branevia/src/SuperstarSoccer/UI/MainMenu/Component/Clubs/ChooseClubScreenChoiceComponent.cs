/*
 * Fills one club choice tile from a club id: palette colour and material on the background images,
 * the club icon and localized name, the active frame and the visibility of the join button.
 * Pressing the assigned SignalButtonComponent dispatches the stored club id through
 * OnButtonPressed.
 */
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using strange.extensions.signal.impl;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs
{
  public class ChooseClubScreenChoiceComponent : MonoBehaviour
  {
    public Image ClubIcon;
    public Text ClubNameLabel;

    public GameObject NormalFrameGO;
    public GameObject CurrentFrameGO;

    public GameObject JoinButtonGO;
    public GameObject JoinButtonBgGO;
    public GameObject JoinLabel;
    public GameObject SwitchLabel;
    public SignalButtonComponent ButtonComponent;

    public List<Image> BackgroundImages = new List<Image>();

    public Signal<int> OnButtonPressed = new Signal<int>();

    /// <summary>
    /// Stays -1 until SetupChoice runs, so a press before setup dispatches -1.
    /// </summary>
    private int m_clubId = -1;

    public void SetupChoice( int p_clubId, bool p_enableJoin = false )
    {
      m_clubId = p_clubId;

      var clubPalete = MenuClubPalettes.GetClubPalette( ( EPlayerClub )p_clubId );
      ClubIcon.sprite = MainMenuSprites.GetClubSprite( ( EPlayerClub )p_clubId, false, false );
      ClubNameLabel.text = LocalizationFacade.GetClubName(p_clubId);


      for( int i = 0; i < BackgroundImages.Count; ++i ) 
      {
        BackgroundImages[i].color = clubPalete.ClubColor;
        BackgroundImages[i].material = clubPalete.ClubMaterial;
      }

      // With join enabled, the normal frame shows; otherwise the current frame shows and the join
      // button objects, if assigned, are hidden.
      NormalFrameGO.SetActive( p_enableJoin );
      CurrentFrameGO.SetActive( !p_enableJoin );

      if( JoinButtonGO != null ) 
      {
        JoinButtonGO.SetActive( p_enableJoin );
      }

      if( JoinButtonBgGO != null ) 
      {
        JoinButtonBgGO.SetActive( p_enableJoin );
      }

      // Both labels must be assigned; the switch label shows when the profile is already in a
      // club, and the join label shows otherwise.
      if( JoinLabel != null && SwitchLabel != null ) 
      {
        if( ProfileFacade.IsInClub()  ) 
        {
          JoinLabel.SetActive( false );
          SwitchLabel.SetActive( true );
        }
        else 
        {
          JoinLabel.SetActive( true );
          SwitchLabel.SetActive( false );
        }
      }
    }

    private void HandleJoinButtonPress()
    {
      OnButtonPressed.Dispatch( m_clubId );
    }

    /// <summary>
    /// Subscribing in OnEnable and unsubscribing in OnDisable keeps one listener while the object
    /// is active, however often it is toggled.
    /// </summary>
    private void OnEnable()
    {
      if (ButtonComponent != null)
      {
        ButtonComponent.OnButtonPress.AddListener( HandleJoinButtonPress );
      }
    }

    private void OnDisable()
    {
      if (ButtonComponent != null)
      {
        ButtonComponent.OnButtonPress.RemoveListener( HandleJoinButtonPress );
      }
    }


  }
}
