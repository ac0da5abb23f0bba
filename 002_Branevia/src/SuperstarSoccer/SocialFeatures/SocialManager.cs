/*
 * Wraps Unity's Social API for sign-in and friends behind a lazily created singleton. Initialize
 * runs once, then Authenticate queues callers' callbacks and starts platform authentication.
 * ProcessAuthentication fires and clears those callbacks, records the static status and, on
 * success, requests friends, which ProcessLoadFriends stores before setting the ready flag. An
 * optional platform handler, when set, also receives initialization, friends-room requests and
 * friend refreshes.
 */
using UnityEngine.SocialPlatforms;
using UnityEngine;
using System;


namespace Branevia.SuperstarSoccer.SocialFeatures
{
	public class SocialManager
	{
		public enum EAuthenticationStatus
		{
			Unknown,
			Authenticated,
			Unauthenticated
		}

		private static SocialManager m_instance = null;
		private ISocialPlatformHandler m_platformHandler = null;
		private bool m_initialized = false;
		private event Action<bool> m_onAuthComplete;

		public static SocialManager.EAuthenticationStatus AuthenticationStatus = EAuthenticationStatus.Unknown;

		public static SocialManager Instance
		{
			get
			{
				// Created on first access with no setup, so Initialize or Authenticate must still
				// run before FriendsList is non-null.
				if (m_instance == null)
				{
					m_instance = new SocialManager();
				}

				return m_instance;
			}
		}

		public static bool IsAuthenticated
		{
			get
			{
				return Social.localUser.authenticated;
			}
		}

		public static ILocalUser LocalUser
		{
			get
			{
				return Social.localUser;
			}
		}

		public bool FriendsListReady
		{
			get; private set;
		}

		public static IUserProfile[] FriendsList
		{
			get; private set;
		}

		private static void Log(string p_format, params object[] p_params)
		{
		}

		public void Initialize()
		{
			if (m_initialized)
			{
				return;
			}

			if (m_platformHandler != null)
			{
				m_platformHandler.Initialize();
			}

			// Starts as an empty array so readers see zero friends rather than null until a
			// friends load succeeds.
			FriendsList = new IUserProfile[0];

			m_initialized = true;
		}

		public void Authenticate(System.Action<bool> p_onAuthComplete = null)
		{
			if (!m_initialized)
			{
				Initialize();
			}

			// Already signed in: the callback runs at once with true, no new authentication starts
			// and AuthenticationStatus is left as it was.
			if (IsAuthenticated)
			{
				if (p_onAuthComplete != null)
					p_onAuthComplete(true);

				return;
			}

			// Callbacks accumulate in the event, so several calls made before authentication
			// finishes are all answered by one ProcessAuthentication; a null callback adds
			// nothing.
			m_onAuthComplete += p_onAuthComplete;

			Log("[SocialManager] Authenticating user...");

			Social.localUser.Authenticate(ProcessAuthentication);
		}

		public void CreateFriendsRoom()
		{
			if (m_platformHandler != null)
			{
				m_platformHandler.CreateFriendsRoom();
			}
		}

		public void JoinFriendsRoom()
		{
			if (m_platformHandler != null)
			{
				m_platformHandler.JoinFriendsRoom();
			}
		}

		public void RefreshFriends()
		{
			if (m_platformHandler != null)
			{
				m_platformHandler.RefreshFriends(
					FriendsList,
					delegate (IUserProfile[] p_friendsList)
					{
						// A null result from the handler keeps the previous list.
						if (p_friendsList != null)
						{
							FriendsList = p_friendsList;
						}
					}
				);
			}
		}

		private void ProcessAuthentication(bool p_success)
		{

			Log("[SocialManager] Authenticating done. Success: {0}", p_success);

			if (m_onAuthComplete != null)
			{
				m_onAuthComplete(p_success);
				// Cleared after invoking so each queued callback runs only once per authentication
				// attempt.
				m_onAuthComplete = null;
			}

			if (p_success)
			{
				AuthenticationStatus = EAuthenticationStatus.Authenticated;

				Social.localUser.LoadFriends(ProcessLoadFriends);
			}
			else
			{
				AuthenticationStatus = EAuthenticationStatus.Unauthenticated;
			}
		}

		private void DebugFriendsList()
		{
			if (FriendsList != null)
			{
				Log("[SocialManager] Friends list:");

				if (FriendsList.Length == 0)
				{
					Log("<empty>");
				}
				else
				{
					for (int i = 0; i < FriendsList.Length; i++)
					{
						IUserProfile profile = FriendsList[i];
						Log(
							"- id:{0} userName:{1} state:{2}",
							profile.id,
							profile.userName,
							profile.state
						);
					}
				}
			}
		}

		private void ProcessLoadFriends(bool p_success)
		{
			Log("[SocialManager] Loading friends done. Success: {0}", p_success);

			// On failure the list and the ready flag stay unchanged.
			if (p_success)
			{
				FriendsList = Social.localUser.friends;

				FriendsListReady = true;
			}
		}
	}
}
