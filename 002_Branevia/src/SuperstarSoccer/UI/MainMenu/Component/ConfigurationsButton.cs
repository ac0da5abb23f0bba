/*
 * Menu button for a generic screen entry: Initialize labels it from the entry's Type, and a
 * pointer click passes the same entry back to the owning screen's HandleGenericInstance.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
  public class ConfigurationsButton : MainMenuGeneric, IPointerClickHandler
  {
    public Text ButtonName;

    /// <summary>
    /// Replaces the base class's show trigger name with ShowButton.
    /// </summary>
    protected override string _showTriggerName {
      get { return "ShowButton"; }
    }

    public override void Initialize( ScreenDefinition p_owner, ActionEntry p_action )
    {
      base.Initialize( p_owner, p_action );

      var action = p_action as ScreenDefinition.GenericEntry;
      ButtonName.text = LocalizationFacade.GetGenericButtonName( action.Type );
    }

    public void OnPointerClick( PointerEventData eventData )
    {
      _owner.HandleGenericInstance( _action );
    }
  }
}
