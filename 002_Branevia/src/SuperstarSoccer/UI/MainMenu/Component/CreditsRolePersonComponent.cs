/*
 * Credits line showing a role and a person name, each written only through a setter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
  public class CreditsRolePersonComponent : MonoBehaviour
  {
    [SerializeField] private Text m_roleLabel   = null;
    [SerializeField] private Text m_personLabel = null;

    public string RoleKey
    {
      set
      {
        // The role label is optional; a null or empty key clears it, and any other key is prefixed
        // with role_, localized and uppercased.
        if ( m_roleLabel != null ) 
        {
          if ( string.IsNullOrEmpty( value ) )
          {
            m_roleLabel.text = string.Empty;
          }
          else
          {
            m_roleLabel.text = TextLocalization.Get( "role_" + value ).ToUpper();
          }
        }
      }
    }

    public string PersonName
    {
      set
      {
        m_personLabel.text = value;
      }
    }
  }
}
