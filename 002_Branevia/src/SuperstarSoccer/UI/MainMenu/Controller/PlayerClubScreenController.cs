/*
 * Builds the club screen's data when the screen spawns. It starts from fixed defaults, then
 * overwrites season, points and the switch window with the platform's current week info once that
 * has been synced. The switch button opens the club-choice screen. Update closes the club screen
 * once the synced week reports a different season from the one captured at spawn.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using Balance.Character;
	using Model;
	using Profile;
	using Profile.Model;
	using Profile.View;
	using Screen;
	using UnityEngine;
	using View;

	public class PlayerClubScreenController : Common.Controller.BaseScreenController
	{
		public bool SimulateSwitchAvailable = false;
		public PlayerClubScreenView ClubView;

		/// <summary>
		/// Season number taken from the week info at spawn. It stays -1 if platform club data was
		/// not available at any spawn.
		/// </summary>
		private int m_currentSeasonOnSpawn = -1;

		protected override void OnScreenSpawned(BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);

			SimulateSwitchAvailable = false;

			// The local UTC time and this fixed window are used only when platform club data is
			// missing; otherwise they are replaced below.
			System.DateTime currentDate = System.DateTime.UtcNow;
			System.DateTime startDate = new System.DateTime(2016, 5,  5, 12, 0, 0);
			System.DateTime endDate = new System.DateTime(2016, 5,  10, 15, 0, 0);
			System.TimeSpan switchDuration = new System.TimeSpan(1, 0, 0, 0);

			ClubScreenData data = new ClubScreenData
			{
				Season = 1,
				PlayerClubId = ProfileFacade.GetPlayerClubID(),
				PlayerSeasonMatchVictories = ProfileFacade.GetSeasonClubVictories(),
				PlayerTotalMatchVictories = ProfileFacade.GetTotalClubVictories(),
				PlayerWeeklyMatchVictories = ProfileFacade.GetSeasonClubVictories(),
				GamesPerReward = ProgressionData.Instance.ClubPlayerGamesPerPack,
				MaxRewards = ProgressionData.Instance.ClubPlayerMaxPacks,
				CoinsPerReward = ProgressionData.Instance.ClubPlayerCoinPack,
				SeasonPoints = new System.Collections.Generic.List<int> {40, 7, 43, 10},
				TotalPoints = 123456
			};

			if(!ProfilePlatformSync.ClubsDataIsSet)
			{
				Debug.LogError("[PlayerClubScreenController] Clubs data not set from platform. Using simulated data.");
			}
			else
			{
				Platform.v10.WeekInfo weekInfo = ProfilePlatformSync.CurrentWeekClubInfo;

				// Server time is preferred when it has been synced, so the switch check and the
				// remaining duration do not depend on the device clock.
				if(ProfilePlatformSync.ServerTimeIsSet)
				{
					currentDate = ProfilePlatformSync.ServerTime;
				}

				startDate = weekInfo.startTime;
				endDate = weekInfo.endTime;

				data.TotalPoints = (int) System.Math.Round(weekInfo.totalPoints);
				data.Season = weekInfo.season;

				for(int count = 0; count < 4; count++)
				{
					// Scores are scaled by 100 and rounded, so 0.4315 becomes 43. The loop writes
					// exactly the four slots the default list already holds.
					data.SeasonPoints[count] = (int) System.Math.Round(100 * weekInfo.filteredScores[count]);
				}

				m_currentSeasonOnSpawn = weekInfo.season;
			}

			// Switching is open during the first day of the week window: with a start at 12:00 and
			// a one-day duration, it stays available until 12:00 the next day.
			data.IsClubSwitchAvailable = currentDate < startDate + switchDuration || SimulateSwitchAvailable;
			// This is negative if the current time is already past the end of the window.
			data.SeasonRemainingDuration = endDate - currentDate;

			ClubView.SetupClubScreen(data);
			ClubView.OnSwitchButtonPress.AddListener(HandleSwitchClubButton);
		}

		protected override void OnScreenDespawned()
		{
			base.OnScreenDespawned();
			ClubView.OnSwitchButtonPress.RemoveListener(HandleSwitchClubButton);
		}

		private void HandleSwitchClubButton()
		{
			// Removed here as well as on despawn, so repeated presses cannot request the choose
			// screen again before this screen goes away.
			ClubView.OnSwitchButtonPress.RemoveListener(HandleSwitchClubButton);
			ScreensManager.ShowScreen(EScreenType.ClubChoose);
		}

		private void Update()
		{
			if(ScreensManager.CurrentScreen == EScreenType.Club && ProfilePlatformSync.ClubsDataIsSet && ProfilePlatformSync.CurrentWeekClubInfo != null)
			{
				Platform.v10.WeekInfo weekInfo = ProfilePlatformSync.CurrentWeekClubInfo;

				// A season that differs from the one captured at spawn closes the screen. This
				// includes the -1 left when no season was captured.
				if(weekInfo.season != m_currentSeasonOnSpawn)
				{
					ScreensManager.CloseScreen(EScreenType.Club);
				}
			}
		}
	}
}
