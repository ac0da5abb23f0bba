/*
 * Keeps the local profile in step with the online platform. On enable it fetches server time and
 * the current and previous club weeks, and starts three coroutines that wait for connection or
 * data before checking club membership, club items and finished-season results. Every online
 * frame, Update re-syncs user data on a timer, extrapolates ServerTime, retries a pending club
 * send and polls club info after the week ends; bool flags stop a second request starting while
 * one is in flight.
 */
using System;
using UnityEngine;

using Branevia.SuperstarSoccer.Platform;
using Branevia.SuperstarSoccer.Platform.v10;
using Branevia.SuperstarSoccer.Platform.v10.Call;

using Branevia.SuperstarSoccer.Profile;

namespace Branevia.SuperstarSoccer.Profile.View
{
	public class ProfilePlatformSync : MonoBehaviour
	{
		/// <summary>
		/// Both stay null until the first successful fetch and are replaced on each later one.
		/// </summary>
		public static WeekInfo CurrentWeekClubInfo = null;
		public static WeekInfo PreviousWeekClubInfo = null;

		/// <summary>
		/// Set in OnEnable; SetPlayerName's callback goes through it, so it needs an enabled
		/// instance.
		/// </summary>
		private static ProfilePlatformSync _instance;

		public static ConnectionStatus ConnectionStatus {
			get {
				// A non-online status is the most important flag to be considered. 
				if (PlatformCaller.LastCallStatus != ConnectionStatus.Online) {
					return PlatformCaller.LastCallStatus;
				}

				// If we haven't fetched Server Time or Clubs yet, return Unknown.
				if (ServerTimeIsSet && ClubsDataIsSet) {
					return ConnectionStatus.Online;
				}

				return ConnectionStatus.Unknown;
			}
		}

		/// <summary>
		/// Seconds between user syncs; m_timeToSync starts at zero, so the first online frame syncs
		/// right away.
		/// </summary>
		public float ProfileSyncInterval = 999.0f;
		public float ClubsSyncIntervalAfterSeasonEnd = 5.0f; // Check every 5 seconds after the season ends, for the recently finished season results 

		private static float m_serverTimeSyncTime;
		public static bool ServerTimeIsSet { get; private set; }

		private static DateTime m_baseServerTime;
		public static DateTime ServerTime { get; private set; }

		public static bool ClubsDataIsSet { get; private set; }

		private float m_timeToSync;
		private float m_timeToReadClubs;

		//Guards against our multiple calling of SetRating and messing up the player's rating
		private bool m_sendingRating = false;
	
		//Guards agints SetClub
		private bool m_sendingClub = false;

		//Guard against multiple calls to update club info
		private bool m_waitingForClubs = false;

		//Guard against multiple calls to update show popup result
		private static bool m_hasSentUpdateRank = false;

		static void Log (string p_msg, params object[] p_args)
		{
		}

		//----------

		public static void ProcessVictory(Action<bool> p_resultCallback = null)
		{
			// Reports false without a platform call when there is no online account, the platform
			// is offline, no current club week is known, or the match is local multiplayer; an
			// Unknown status still reaches the call. Otherwise the callback gets AddVictory's
			// success flag.
			if(!ProfileFacade.HasOnlineAccount())
			{
				if(p_resultCallback != null)
					p_resultCallback.Invoke(false);
				return;
			}

			// Check connection
			if(ConnectionStatus == ConnectionStatus.Offline)
			{
				if(p_resultCallback != null)
					p_resultCallback.Invoke(false);
				return;
			}

			// Check that I have a current Club to play
			if(CurrentWeekClubInfo == null || string.IsNullOrEmpty(CurrentWeekClubInfo._id))
			{
				if(p_resultCallback != null)
					p_resultCallback.Invoke(false);
				return;
			}

			if(Match.MatchController.IsLocalMultiplayer)
			{
				if(p_resultCallback != null)
					p_resultCallback.Invoke(false);
				return;
			}

			PlatformFacade.Clubs.AddVictory(ProfileFacade.GetPlayerAccountID(), CurrentWeekClubInfo._id, (AddVictoryResult result) =>
				{
					if(result.Success)
					{
						if(p_resultCallback != null)
							p_resultCallback.Invoke(true);
					}
					else
					{
						if(p_resultCallback != null)
							p_resultCallback.Invoke(false);
					}
				});
		}

		//----------

		void UpdatePlayerRating ()
		{
			if (m_sendingRating) {
				return;
			}

			if(!ProfileFacade.IsPendingRatingSend())
			{
				return;
			}
			
			// The flag is cleared when the reply arrives whatever its result; only a success feeds
			// the returned user back with a forced rating update.
			m_sendingRating = true;

			PlatformFacade.Users.SetRating (ProfileFacade.GetPlayerAccountID (), ProfileFacade.GetPlayerRankedRating (), (SetRatingResult result) => {
				m_sendingRating = false;
				if (result.Success) {
					UpdateUserData (result.result, true);
				}
			});
		}

		void UpdatePlayerClub()
		{
			if (m_sendingClub) {
				return;
			}

			if(!ProfileFacade.IsPendingClubSend())
			{
				return;
			}

			m_sendingClub = true;

			// Runs only from Update while online, which implies clubs data is set. The pending
			// flag is cleared on any reply, success or not, then user data is re-fetched.
			PlatformFacade.Clubs.SetClub (ProfileFacade.GetPlayerAccountID (), CurrentWeekClubInfo._id, ProfileFacade.GetPlayerClubID (), (SetClubResult result) => {
				m_sendingClub = false;
				ProfileFacade.ClearPendingClubSend();
				SyncUserData();
			});
		}

		//----------

		void UpdateServerTime ()
		{
			PlatformFacade.GetServerTime ((PlatformFacade.ServerTimeResult result) => {
				if (result.Success) {
					ServerTimeIsSet = true;
					m_serverTimeSyncTime = Time.unscaledTime;
					ServerTime = m_baseServerTime = result.result;
				} else {
					// A failure retries at once with no delay, until a fetch succeeds.
					UpdateServerTime ();
				}
			});
		}

		//----------

		void UpdateClubTournamentInfo ()
		{
			if (m_waitingForClubs) {
				return;
			}
			
			m_waitingForClubs = true;

			PlatformFacade.Clubs.GetPreviousAndCurrentWeek ((GetPreviousAndCurrentWeekResult result) => {
				m_waitingForClubs = false;

				// On failure the old week data and ClubsDataIsSet stay as they were, and the
				// Update poll may ask again.
				if (result.Success) {
					ClubsDataIsSet = true;
					CurrentWeekClubInfo = result.result.current;
					PreviousWeekClubInfo = result.result.previous;
				}
			});
		}

		//----------

		System.Collections.IEnumerator CheckPlayerInClubRoutine ()
		{
			// Waits one frame, then decides once: a player with an online account, no club and at
			// least one season club victory is sent to club selection, but only if the platform
			// comes online and the game-mode screen is showing.
			yield return null;
			
			// Is player in a club ?
			bool isTimeToSelectClub = ProfileFacade.HasOnlineAccount () && 
				!ProfileFacade.IsInClub () && 
					ProfileFacade.GetSeasonClubVictories () > 0;
			
			if (isTimeToSelectClub) 
			{
				// Request connection to platform
				while (ConnectionStatus == ConnectionStatus.Unknown) {
					yield return null;
				}
				
				if (ConnectionStatus == ConnectionStatus.Online && UI.MainMenu.Screen.ScreensManager.CurrentScreen == UI.EScreenType.ChooseGameMode) {
					UI.MainMenu.Screen.ScreensManager.ShowScreen (UI.EScreenType.ClubChoose);
				}
			}
		}

		//----------

		System.Collections.IEnumerator CheckClubItemsRoutine ()
		{
			// Waits for platform connection
			while (ConnectionStatus != ConnectionStatus.Online) {
				yield return null;
			}

			ProfileFacade.UpdateClubItemsStatus ();
		}

		//----------
		
		// Check for Club Results
		System.Collections.IEnumerator CheckClubResultsRoutine ()
		{
			// Waits for Club Schedule to be ready
			while (!ClubsDataIsSet) {
				yield return null;
			}

			// Waits for the screen to be free.
			while(UI.MainMenu.Screen.ScreensManager.CurrentScreen != UI.EScreenType.Title
				&& UI.MainMenu.Screen.ScreensManager.CurrentScreen != UI.EScreenType.ChooseGameMode
				&& UI.MainMenu.Screen.ScreensManager.CurrentScreen != UI.EScreenType.ChooseMultiplayerMode
				&& UI.MainMenu.Screen.ScreensManager.CurrentScreen != UI.EScreenType.ChooseOnlineMode)
			{
				yield return null;
			}

			bool showPopup;
			// Runs once per enable, after clubs data exists and one of the four menu screens is
			// current, so the popup does not open over other screens.
			ProfileFacade.CheckClubSeasonResults(out showPopup);

			// Show results
			if(showPopup)
			{
				UI.Common.Controller.ClubChampionPopupController.Show(PreviousWeekClubInfo.season, ProfileFacade.GetPlayerClubID());
			} 
		}

		//----------
		
		void SyncUserData ()
		{
			if (ProfileFacade.HasOnlineAccount ()) {
				string profileAccountID = ProfileFacade.GetPlayerAccountID ();

				PlatformFacade.Users.GetUserById (profileAccountID, (GetUserByIdResult getUserResponse) => {
					// An ok reply updates the profile and then sends any pending rating; an
					// invalid_user error clears the online account and re-runs this method, which
					// checks HasOnlineAccount again. Other replies are ignored.
					if (getUserResponse.status == "ok") {
						UpdateUserData (getUserResponse.result);
						UpdatePlayerRating ();
					} else if (getUserResponse.status == "error" && getUserResponse.error == "invalid_user") {
						// User doesnt exist in platform DB. 
						// Clear user from profile and create it again
						ProfileFacade.ClearOnlineAccount ();
						SyncUserData ();
					}
				});
			}
		}

		//----------
		
		void UpdateUserData (UserInfo p_userInfo, bool p_forceRatingUpdate = false)
		{
			string userName = p_userInfo.username;
			double rating = p_userInfo.rating;
			int rank = p_userInfo.ranking;
			// -1 means no club; otherwise the last entry wins, so clubs 3 then 7 gives 7.
			int club = -1;
			if (p_userInfo.clubs.Length > 0) {
				club = p_userInfo.clubs [p_userInfo.clubs.Length - 1].club;
			}
			
			ProfileFacade.SetPlayerAccountID (p_userInfo._id);
			
			ProfileFacade.SetPlayerAccountData (userName, rating, rank, club, p_forceRatingUpdate);
		}

		//----------

		void OnEnable ()
		{
			// The instance is registered before any request so SetPlayerName can use it; each
			// enable restarts the fetches and coroutines.
			_instance = this;

			UpdateServerTime ();
			UpdateClubTournamentInfo ();
		
			StartCoroutine (CheckPlayerInClubRoutine ());
			StartCoroutine (CheckClubItemsRoutine ());
			StartCoroutine (CheckClubResultsRoutine ());
		}
		
		void Update ()
		{
			// Don't bother if connection is not considered "online"
			if (ConnectionStatus != ConnectionStatus.Online) {
				return;
			}

			// Profile synchronization
			m_timeToSync -= Time.unscaledDeltaTime;
			// Counts down in unscaled time, so a timeScale of 0 does not delay syncs.
			if(m_timeToSync < 0f)
			{
				SyncUserData();
				m_timeToSync = ProfileSyncInterval;
			}
			
			// Clock and calendar
			if (ServerTimeIsSet) {
				float diffSinceSync = Time.unscaledTime - m_serverTimeSyncTime;
				// Server time advances by unscaled seconds since the fetch: 60 s after a fetch,
				// ServerTime is the fetched time plus 60 s.
				ServerTime = m_baseServerTime.AddSeconds(diffSinceSync);
			}

			// retry clubItems status send, if we had failed at the time of Item Consumption
			if(ProfileFacade.IsPendingClubSend())
			{
				UpdatePlayerClub();
			}

			// Check ClubSchedule
			if (ClubsDataIsSet && ServerTimeIsSet && CurrentWeekClubInfo != null
				// Service time is between the season ending date and the next season initial date. 
				&& ServerTime > CurrentWeekClubInfo.endTime
				// Guard against multiple calls to update club info
				&& !m_waitingForClubs) {
				// Polls every ClubsSyncIntervalAfterSeasonEnd seconds, 5 by default, until a fetch
				// brings a week whose end is later than ServerTime.
				m_timeToReadClubs -= Time.unscaledDeltaTime;
				if(m_timeToReadClubs < 0f)
				{
					UpdateClubTournamentInfo();
					m_timeToReadClubs = ClubsSyncIntervalAfterSeasonEnd;
				}
			}
		}

		//----------

		public static void SetPlayerName (string pName, Action<bool> pCallback)
		{
			// An empty name fails without a platform call. On success the new account is stored,
			// synced and saved before the callback gets true.
			if (string.IsNullOrEmpty (pName)) {
				pCallback (false);
				return;
			}
			
			PlatformFacade.Users.AddUser (pName, (AddUserResult addUserResponse) => {
				if (addUserResponse.Success) {
					Log ("Created account with username: {0}", pName);
					_instance.UpdateUserData (addUserResponse.result);
					_instance.SyncUserData ();
					ProfileFacade.SaveProfileIfDirty ();
					pCallback (true);
				} else {
					Log ("Error adding user. Response: {0} / {1}", addUserResponse.status, addUserResponse.error);
					pCallback (false);
				}
			});
		}

		public static int GetCurrentChampionClub ()
		{
			if (!ClubsDataIsSet) {
				return -1;
			}

			return CurrentWeekClubInfo.GetChampion ();
		}
	}
}
