/*
 * Handles title-screen input. Custom actions report events through the plugin integration and can
 * open the privacy policy. UI actions from the current input player become a press of the
 * tap-to-begin button or a quit confirmation. The UI-action listener is added in OnEnable and
 * removed in OnDisable, so it is live only while the component is enabled.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using Common.Controller;
	using Input;
	using Integration;
	using Model;
	using Screen;
	using static Signals.Input;
	using UnityEngine;
	using UnityEngine.EventSystems;

	public class TitleScreenController : Common.Controller.BaseScreenController
	{
		public GameObject TapToBeginButton;

		protected override void OnCustomAction(ECustomAction p_action, Component p_sender)
		{
			switch(p_action)
			{
				case ECustomAction.ShowMoreCN:
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(UpsightIntegration.EventType.MoreCN);
					break;

				case ECustomAction.ShowPrivacyPolicy:
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(UpsightIntegration.EventType.Privacy);
					// Set before ShowScreen because the policy screen reads this static when it
					// spawns.
					PolicyViewerScreenController.PolicyToShow = PolicyViewer.PolicyType.PrivacyPolicy;
					ScreensManager.ShowScreen(EScreenType.PolicyViewer);
					break;
			}
		}

		protected override void OnEnable()
		{
			base.OnEnable();
			Signals.Input.OnUIAction.AddListener(HandleUIAction);
		}

		protected override void OnDisable()
		{
			base.OnDisable();
			Signals.Input.OnUIAction.RemoveListener(HandleUIAction);
		}

		private void HandleUIAction(int p_playerID, Signals.Input.UIAction p_action)
		{
			// Actions are ignored when they come from other players, while the view isn't spawned,
			// or while a generic popup is visible.
			if(p_playerID == UIInputManager.CurrentPlayer && m_isViewSpawned && !GenericPopupController.IsVisible)
			{
				switch(p_action)
				{
					// Any action other than Cancel simulates a pointer down followed by a click on
					// the button, as if it had been tapped.
					default:
						{
							PointerEventData data = new PointerEventData(EventSystem.current);
							ExecuteEvents.Execute(TapToBeginButton, data, ExecuteEvents.pointerDownHandler);
							ExecuteEvents.Execute(TapToBeginButton, data, ExecuteEvents.pointerClickHandler);
						}
						break;

					case Signals.Input.UIAction.Cancel:
						// Cancel asks for confirmation, and only a result of 0 quits the
						// application.
						GenericPopupController.CallDialog(GenericPopupController.DialogTypes.LeaveGame, (result) =>
																	{
																		if (result == 0)
																		{
																			Application.Quit();
																		}
																	});
						break;
				}
			}
		}
	}
}
