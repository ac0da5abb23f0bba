/*
 * Lets a UI action press a button by sending simulated pointer events. Each enabled instance joins
 * a static list for its action. When the current player raises that action, only the most recently
 * added instance for it reacts, unless a generic popup is visible. That instance sends
 * pointer-down and then click to its own object.
 */
using Branevia.SuperstarSoccer.UI.Common.Controller;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
	using Input = Signals.Input;
	using BraneviaInput = Branevia.SuperstarSoccer.Input;

	public class JoystickButtonComponent : MonoBehaviour {

        public Input.UIAction Action;

		private static Dictionary<Input.UIAction, List<JoystickButtonComponent>> m_queues = new Dictionary<Input.UIAction, List<JoystickButtonComponent>>();

		private static JoystickButtonComponent GetCurrent(Input.UIAction p_action) {
			List<JoystickButtonComponent> q = GetQueue(p_action);
			return q.Count>0? q[q.Count-1] : null;
		}

		/// <summary>
		/// Lists are created on demand, so this never returns null.
		/// </summary>
		private static List<JoystickButtonComponent> GetQueue(Input.UIAction p_action) {
			List<JoystickButtonComponent> q;
			if(!m_queues.TryGetValue(p_action, out q)) {
				q = new List<JoystickButtonComponent>();
				m_queues.Add(p_action, q);
			}
			return q;
		}

		/// <summary>
		/// Removes the component from the old action's list before switching; a disabled component
		/// only changes Action, and OnEnable adds it later.
		/// </summary>
		public void UpdateAction(Input.UIAction p_newAction) {
			RemoveFromQueue();
			Action = p_newAction;
			if(isActiveAndEnabled) AddToQueue();
		}

		private void AddToQueue() {
			List<JoystickButtonComponent> q = GetQueue(Action);
			q.Add(this);
		}

		private void RemoveFromQueue() {
			List<JoystickButtonComponent> q = GetQueue(Action);
			q.Remove(this);
		}

		void OnEnable()
		{
			AddToQueue();
			Input.OnUIAction.AddListener(HandleUIAction);
		}

		void OnDisable()
		{
			RemoveFromQueue();
			Input.OnUIAction.RemoveListener(HandleUIAction);
		}
		
		void HandleUIAction(int p_playerID, Input.UIAction p_action)
		{
			// Both checks must pass: the event must come from the current player for this action,
			// and this must be the top instance for it.
			if(p_playerID==BraneviaInput.UIInputManager.CurrentPlayer && p_action==Action) 
				if(GetCurrent(Action)==this && !GenericPopupController.IsVisible) {
					// The down and click handlers on this object receive the same event data.
					PointerEventData ped = new PointerEventData(EventSystem.current);
					ExecuteEvents.Execute(gameObject, ped, ExecuteEvents.pointerDownHandler);
					ExecuteEvents.Execute(gameObject, ped, ExecuteEvents.pointerClickHandler);
				}
		}
	}
}
