/*
 * Sets a credits team heading: the key is prefixed with team_, localized, wrapped in dashes and
 * uppercased.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
  public class CreditsTeamComponent : MonoBehaviour
  {
    [SerializeField] private Text m_teamLabel = null;

    public string TeamKey
    {
      set
      {
        m_teamLabel.text = string.Format( "- {0} -", TextLocalization.Get( "team_" + value ) ).ToUpper();
      }
    }
  }
}
