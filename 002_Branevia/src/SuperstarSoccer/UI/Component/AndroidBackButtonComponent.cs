/*
 * Routes the Escape key to the most recently enabled instance. Enabling pushes onto a shared
 * static list and disabling removes from it. In Update only the last entry reacts, and only while
 * no generic popup is visible, by clicking any action or signal button on its object.
 */
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
	public class AndroidBackButtonComponent : MonoBehaviour {

		private static List<AndroidBackButtonComponent> m_queue = new List<AndroidBackButtonComponent>();
		private static AndroidBackButtonComponent m_current {
			get { return m_queue.Count>0? m_queue[m_queue.Count-1] : null; }
		}

		void OnEnable()
		{
			m_queue.Add(this);
		}

		void OnDisable()
		{
			m_queue.Remove(this);
		}

		void Update()
		{
			if (m_current==this && !GenericPopupController.IsVisible && UnityEngine.Input.GetKeyDown(KeyCode.Escape)) {
				ActionButtonComponent abc = GetComponent<ActionButtonComponent>();
				if (abc != null) abc.OnPointerClick(null);

				SignalButtonComponent sbc = GetComponent<SignalButtonComponent>();
				if (sbc != null) sbc.OnPointerClick(null);
			}
		}

	}
}
