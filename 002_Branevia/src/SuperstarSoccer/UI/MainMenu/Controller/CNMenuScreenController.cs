/*
 * Screen controller that reports an event when its screen spawns and maps custom actions to event
 * reports plus an action. Those actions are opening policy screens, the social achievements UI, or
 * the store URL for rating. The rating URL comes from the loaded config and is opened only when
 * loading has finished.
 */
using Branevia.SuperstarSoccer.Config;
using Branevia.SuperstarSoccer.Integration;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.MainMenu.Screen;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	public class CNMenuScreenController : BaseScreenController
	{
		protected override void OnScreenSpawned(BaseScreenData p_data)
		{
			// The base spawn handling runs before the menu event is reported.
			base.OnScreenSpawned(p_data);

			PluginIntegrationRoot.Instance.Upsight.ReportEvent(Integration.UpsightIntegration.EventType.Menu);
		}

		protected override void OnCustomAction(ECustomAction p_action, UnityEngine.Component p_sender)
		{
			switch (p_action)
			{
				case ECustomAction.ShowMoreCN:
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(Integration.UpsightIntegration.EventType.MoreCN);
					break;
				case ECustomAction.ShowPrivacyPolicy:
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(Integration.UpsightIntegration.EventType.Privacy);
					PolicyViewer.ShowPolicyScreen(PolicyViewer.PolicyType.PrivacyPolicy);
					break;
				case ECustomAction.ShowTermsOfUse:
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(Integration.UpsightIntegration.EventType.TermsOfUse);
					PolicyViewer.ShowPolicyScreen(PolicyViewer.PolicyType.TermsOfUse);
					break;
				// Reports the event, then opens the achievements UI of the active
				// `UnityEngine.Social` platform.
				case ECustomAction.ShowAchievements:
				{
					PluginIntegrationRoot.Instance.Upsight.ReportEvent(Integration.UpsightIntegration.EventType.GameCenter);
					UnityEngine.Social.Active.ShowAchievementsUI();
					break;
				}
				// The leaderboards action is consumed without reporting or opening anything.
				case ECustomAction.ShowLeaderboards:
					break;
				case ECustomAction.ShowRateThisGame:
					OnRateThisGameClicked();
					break;
			}
		}

		private void Update()
		{

		}

		private void OnRateThisGameClicked()
		{
			// Both the loaded flag and a non-null config are required; otherwise only an error is
			// logged and nothing opens.
			if (ConfigLoader.IsConfigLoaded && ConfigLoader.LoadedConfig != null)
			{
				string url;
				Debug.Log("url loaded: " + ConfigLoader.LoadedConfig.appUrl.android + "\n" + ConfigLoader.LoadedConfig.appUrl.ios);

				// The URL opened is the android entry of the config, whichever entries are logged
				// above.
				url = ConfigLoader.LoadedConfig.appUrl.android;

				Application.OpenURL(url);
			}
		    else
		    {
		        Debug.LogError("[CNMenuScreenController::OnRateThisGameClicked] ConfigLoader hasn't finished loading configs.");
		    }
		}
	}
}
