/*
 * On a pointer click, runs the normal action-button behaviour, then reports the configured event
 * through the plugin integration root.
 */
using Branevia.SuperstarSoccer.Integration;
using UnityEngine.EventSystems;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class UpsightActionButtonComponent : ActionButtonComponent
	{
		public Integration.UpsightIntegration.EventType EventToFire;

		public override void OnPointerClick(PointerEventData eventData)
		{
			// The base click runs before the event is reported.
			base.OnPointerClick(eventData);
			PluginIntegrationRoot.Instance.Upsight.ReportEvent(EventToFire);
		}
	}
}
