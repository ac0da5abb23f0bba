/*
 * A pause button on MainMenuGeneric that is interactable only while shown. A click disables it at
 * once and asks the owning screen to pause through OnCustomAction.
 */
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class GameplayPauseButton : MainMenuGeneric, IPointerClickHandler
	{
		private Button m_button;

		private void Awake()
		{
			m_button = GetComponent<Button>();
		}

		protected override void OnShow()
		{
			base.OnShow();
			m_button.interactable = true;
		}

		protected override void OnHide()
		{
			base.OnHide();
			m_button.interactable = false;
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!m_button.interactable)
			{
				return;
			}
			// Turning interactable off before dispatching means repeated clicks send a single
			// PauseGame until the next Show.
			m_button.interactable = false;
			_owner.OnCustomAction.Dispatch(ECustomAction.PauseGame, this);
		}
	}
}
