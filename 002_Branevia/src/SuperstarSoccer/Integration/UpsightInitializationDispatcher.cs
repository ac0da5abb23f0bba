/*
 * Reports its configured Upsight event once per run, from whichever instance starts first.
 * PluginIntegrationRoot.Instance must already exist at that point.
 */
namespace Branevia.SuperstarSoccer.Integration {
	using UnityEngine;

	public class UpsightInitializationDispatcher : MonoBehaviour {
		private static bool m_eventFired;

		public UpsightIntegration.EventType EventToFire;

		private void Start() {
			if ( !m_eventFired ) {
				PluginIntegrationRoot.Instance.Upsight.ReportEvent(EventToFire);
				m_eventFired = true;
			}
		}
	}
}
