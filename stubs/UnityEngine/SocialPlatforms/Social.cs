// Stand-in for the Unity engine (UnityEngine.SocialPlatforms, and UnityEngine.Social): sign-in is a service that is not rebuilt, so it always fails.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
	/// <summary>
	/// Besides the refused sign-in, LoadFriends reports false at once, the user's name and id are
	/// empty, and ShowAchievementsUI shows nothing. Active can be set to another platform.
	/// </summary>
	public enum UserState { Online, OnlineAndAway, OnlineAndBusy, Offline }

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
		UserState state { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		bool authenticated { get; }
		IUserProfile[] friends { get; }
		void Authenticate(Action<bool> callback);
		void LoadFriends(Action<bool> callback);
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ShowAchievementsUI();
	}

	internal class LocalUser : ILocalUser
	{
		public string userName { get { return ""; } }
		public string id { get { return ""; } }
		public UserState state { get { return UserState.Offline; } }
		public bool authenticated { get { return false; } }
		public IUserProfile[] friends { get { return new IUserProfile[0]; } }

		public void Authenticate(Action<bool> callback)
		{
			Debug.Log("[Social] sign-in refused: the platform's sign-in service is not rebuilt here");
			callback(false);
		}

		public void LoadFriends(Action<bool> callback)
		{
			callback(false);
		}
	}

	internal class LocalPlatform : ISocialPlatform
	{
		private ILocalUser m_localUser = new LocalUser();

		public ILocalUser localUser { get { return m_localUser; } }

		public void ShowAchievementsUI()
		{
		}
	}
}

namespace UnityEngine
{
	public static class Social
	{
		public static ISocialPlatform Active { get; set; } = new LocalPlatform();

		public static ILocalUser localUser { get { return Active.localUser; } }
	}
}
