namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using Flow;
	using Model;
	using Network;
	using Screen;

	public class WaitingForOpponentScreenController : Common.Controller.BaseScreenController
	{
		private bool m_viewActive;
		private bool m_sentNextClick;

		protected override void OnScreenSpawned(BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);
			m_sentNextClick = false;
			m_viewActive = true;
		}

		protected override void OnScreenDespawned()
		{
			base.OnScreenDespawned();
			m_viewActive = false;
		}

		private void Update()
		{
			if(m_viewActive)
			{
				// Sets the flag on every frame while the screen is active.
				NetworkManager.LocalTeamWasSelected = true;

				// m_sentNextClick is reset when the screen spawns, so Next is sent at most once
				// each time this screen is shown.
				if(Matchmaker.MatchIsReady && !m_sentNextClick && NetworkManager.AllTeamsSelected && NetworkManager.StadiumWasSelected)
				{
					bool response = MainMenuFlowManager.NextButtonClicked();

					// If the flow rejects the click, it is retried on the next frame.
					if (response)
					{
						m_sentNextClick = true;
					}
				}
			}
		}
	}
}
