/*
 * Fills one row of the club standings with an icon, a name, a percentage and a slider fill, and
 * switches to the player background when the row is the player's club.
 */
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs
{
  public class ClubScreenStandingsListComponent : MonoBehaviour
  {
    public Text ClubLabel;
    public Text ClubValue;
    public Image ClubIcon;
    public Slider ClubSlider;

    public GameObject NeutralBgGO;
    public GameObject PlayerBgGO;

    /// <summary>
    /// PercentPositivePattern 1 puts the percent sign directly after the number, with no space.
    /// </summary>
    private static readonly NumberFormatInfo m_nfi = new NumberFormatInfo()
    {
      PercentPositivePattern = 1
    };
    public void SetupClubStanding(int p_clubId, int p_value, float p_normalizationFactor, bool p_isPlayerClub)
    {
      // p_value is a percent: 37 becomes 0.37, which prints as 37% with P0.
      float valueNormalized = p_value / 100.0f;
      if (p_normalizationFactor < 0.00001f)
      {
        p_normalizationFactor = 1.0f;
      }
      ClubIcon.sprite = MainMenuSprites.GetClubSprite((EPlayerClub)p_clubId, true, ProfilePlatformSync.GetCurrentChampionClub() == p_clubId);
      ClubLabel.text = LocalizationFacade.GetClubName(p_clubId);
      ClubValue.text = valueNormalized.ToString( "P0", m_nfi );
      // The slider shows the value over the normalization factor, so 37 / 50 gives 0.74; factors
      // below 0.00001 were replaced by 1 above, which leaves the raw value.
      ClubSlider.value = p_value / p_normalizationFactor;


      NeutralBgGO.SetActive( !p_isPlayerClub );
      PlayerBgGO.SetActive(p_isPlayerClub);
    }
  }
}
