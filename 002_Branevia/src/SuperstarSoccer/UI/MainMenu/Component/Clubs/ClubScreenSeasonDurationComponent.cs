/*
 * Shows the time left in a club season as one number plus a localized unit label: days when at
 * least one whole day remains, otherwise hours, otherwise minutes.
 */
using Branevia.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component.Clubs
{
  public class ClubScreenSeasonDurationComponent : MonoBehaviour
  {
    public Text RemainingTextLabel;
    public Text RemainingValueLabel;

    public void SetupRemainingDuration( System.TimeSpan p_remainingDuration )
    {
      if ( p_remainingDuration.Days > 0 )
      {
        RemainingTextLabel.text  = TextLocalization.Get( "clubs_remaining_days" );
        RemainingValueLabel.text = p_remainingDuration.Days.ToString();
      }
      else if ( p_remainingDuration.Hours > 0 )
      {
        RemainingTextLabel.text  = TextLocalization.Get( "clubs_remaining_hours" );
        RemainingValueLabel.text = p_remainingDuration.Hours.ToString();
      }
      else
      {
        // At least 1 is shown, so 30 seconds left reads as 1 minute; a negative span also falls
        // through to this branch and shows 1.
        int remainingMinutes     = Mathf.Max( p_remainingDuration.Minutes, 1 );
        RemainingTextLabel.text  = TextLocalization.Get( "clubs_remaining_minutes" );
        RemainingValueLabel.text = remainingMinutes.ToString();
      }      
          
      
    }
  }
}
