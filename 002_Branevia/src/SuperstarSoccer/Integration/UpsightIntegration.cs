/*
 * Maps each EventType to an Upsight milestone id, starts Upsight in Start, and records events on
 * request. For three of the events a billboard is prepared first.
 */
namespace Branevia.SuperstarSoccer.Integration {
	using System.Collections.Generic;

	using UnityEngine;

	public class UpsightIntegration : MonoBehaviour {
		private Dictionary<EventType, string> m_eventIds;
		private List<EventType> m_billboardEvents;

		/// <summary>
		/// The tables are built in Awake, so they exist before any Start in the same load calls
		/// ReportEvent.
		/// </summary>
		void Awake() {
			m_eventIds = new Dictionary<EventType, string>();
			m_eventIds.Add(EventType.GameCenter, "game_gamecenter");
			m_eventIds.Add(EventType.Launch, "game_launch");
			m_eventIds.Add(EventType.Menu, "game_menu");
			m_eventIds.Add(EventType.MoreCN, "game_moregames");
			m_eventIds.Add(EventType.Play, "game_play");
			m_eventIds.Add(EventType.Privacy, "game_privacy");
			m_eventIds.Add(EventType.TermsOfUse, "game_tos");

			m_billboardEvents = new List<EventType>();
			m_billboardEvents.Add(EventType.MoreCN);
			m_billboardEvents.Add(EventType.Privacy);
			m_billboardEvents.Add(EventType.TermsOfUse);
		}

		void Start() {
			Upsight.init();
			Upsight.setLoggerLevel(UpsightLoggerLevel.Verbose);
		}

		public void ReportEvent(EventType p_event) {
			// The indexer throws for an event missing from the table. All seven enum values are
			// added in Awake.
			string eventId = m_eventIds[p_event];
			// MoreCN, Privacy and TermsOfUse prepare their billboard before the milestone is
			// recorded.
			if ( m_billboardEvents.Contains(p_event) ) {
				Debug.Log("[UpsightIntegration] Preparing billboard for event " + p_event);
				Upsight.prepareBillboard(eventId);
			}
			Debug.Log("[UpsightIntegration] Recording event " + p_event);
			Upsight.recordMilestoneEvent(eventId);
		}

		public enum EventType {
			GameCenter,
			Launch,
			Menu,
			MoreCN,
			Play,
			Privacy,
			TermsOfUse
		}
	}
}
