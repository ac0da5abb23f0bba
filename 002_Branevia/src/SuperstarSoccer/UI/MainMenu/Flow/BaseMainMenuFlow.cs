/*
 * Abstract base for main-menu flows. Subclasses implement starting, restarting, stepping and
 * finishing, and may claim show or close requests for particular screens through the Handle hooks,
 * which decline by default. Cancelling and finishing both run the subclass hook first and then
 * clear the manager's current flow. Finishing also hides the current screen and the flow buttons.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Flow
{
	using System;
	using Model;
	using Screen;

	public abstract class BaseMainMenuFlow
	{
		public abstract void StartFlow();
		public abstract void RestartFlow();
		protected abstract void OnFinishFlow();
		protected abstract void OnCancelFlow(bool p_showNextScreen);
		public abstract void OnNextButton();
		public abstract void OnBackButton();

		/// <summary>
		/// Returning true means the flow handled the request; the default false leaves it to the
		/// caller.
		/// </summary>
		protected virtual bool HandleShowScreen(EScreenType p_screenType) { return false; }
		protected virtual bool HandleCloseScreen(EScreenType p_screenType) { return false; }

		protected void HideScreenFlowButtons()
		{
			ScreensManager.HideFlowButtons();
		}

		public bool TryShowScreen(EScreenType p_screenType)
		{
			return HandleShowScreen(p_screenType);
		}

		public bool TryCloseScreen(EScreenType p_screenType)
		{
			return HandleCloseScreen(p_screenType);
		}

		public void CancelFlow(bool p_showNextScreen)
		{
			OnCancelFlow(p_showNextScreen);
			// Cleared after the hook, so OnCancelFlow still runs while this flow is current.
			MainMenuFlowManager.ClearCurrentFlow();
		}

		protected void FinishFlow()
		{
			OnFinishFlow();
			MainMenuFlowManager.ClearCurrentFlow();
			ScreensManager.HideCurrentScreen();
			HideScreenFlowButtons();
		}

		/// <summary>
		/// One flow step: the screen, its flow buttons, its data and two optional callbacks. OnShow
		/// and OnReturn do nothing when no callback was given.
		/// </summary>
		protected struct FlowScreenData
		{
			private Action m_onShow;
			private Action m_onReturn;

			public EScreenType ScreenType { get; private set; }
			public BaseScreenData Data { get; private set; }
			public ScreenFlowButtons FlowButtons { get; private set; }

			/// <summary>
			/// Chaining to this() zero-initialises every field, so the auto-property setters can be
			/// called inside the struct constructor.
			/// </summary>
			public FlowScreenData(EScreenType p_screenType, ScreenFlowButtons p_flowButtons, BaseScreenData p_data = null, Action p_onShow = null, Action p_onReturn = null) : this()
			{
				m_onShow = p_onShow;
				m_onReturn = p_onReturn;
				ScreenType = p_screenType;
				Data = p_data;
				FlowButtons = p_flowButtons;
			}

			public void OnReturn()
			{
				if(m_onReturn != null)
					m_onReturn();
			}

			public void OnShow()
			{
				if(m_onShow != null)
					m_onShow();
			}
		}
	}
}
