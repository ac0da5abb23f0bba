/*
 * Describes user payloads and wraps the user endpoints. UserInfo is the payload for lookups,
 * creation and rating changes, and it carries its per-week club choices as an array of
 * UserClubInfo. Each Users method validates its arguments and throws ArgumentException before any
 * call, then builds a path under "users/". Usernames pass through PlatformUtil.EscapeParam before
 * entering the path, while ids are concatenated directly. The friends-list methods can send their
 * lists either as a JSON POST body or as JSON text inside the path, chosen by p_doPost.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using Branevia.SuperstarSoccer.Platform.v10.Call;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    // @DataStruct(UserClubInfo)
    public class UserClubInfo
    {
        /// <summary>
        /// This type pairs a week id string with an int club, the same two kinds of values that
        /// Clubs.SetClub puts in its path.
        /// </summary>
        public string week;
        public int club;
    };

    // @DataStruct(UserInfo)
    public class UserInfo
    {
        public string _id;
        public string username;
        public double rating;
        public int ranking;
        public UserClubInfo[] clubs;

        public DateTime updateTime;
    };

    // @ResponseType(GetUserById)
    public class GetUserByIdResult : Result<UserInfo>
    {
    }

    // @ResponseType(GetUserByUsername)
    public class GetUserByUsernameResult : Result<List<UserInfo>>
    {
    }

    // @ResponseType(AddUser)
    public class AddUserResult : Result<UserInfo>
    {
    }

    // @ResponseType(SetRating)
    public class SetRatingResult : Result<UserInfo>
    {
    }

    // @ResponseType(SetFriendsList)
    public class SetFriendsListResult : BaseResult
    {
    }

    // @ResponseType(UpdateFriendsList)
    public class UpdateFriendsListResult : BaseResult
    {
    }

    // @ResponseType(UpdateRank)
    public class UpdateRankResult : BaseResult
    {
    }

	// @APIWrapper(Users)
	public class Users
	{
		/// <summary>
		/// A null or empty id throws, and the id is appended unescaped.
		/// </summary>
		public PlatformCaller.CallInstance GetUserById(string p_id, Action<GetUserByIdResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_id))
				throw new ArgumentException("Invalid user id.");

			return PlatformCaller.Call<GetUserByIdResult>("users/" + p_id, p_callback);
		}

		/// <summary>
		/// Lookup by a single username still yields a list of UserInfo rather than a single user.
		/// </summary>
		public PlatformCaller.CallInstance GetUserByUsername(string p_username, Action<GetUserByUsernameResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_username))
				throw new ArgumentException("Invalid username.");

			return PlatformCaller.Call<GetUserByUsernameResult>("users/find/" + PlatformUtil.EscapeParam(p_username), p_callback);
		}

		public PlatformCaller.CallInstance AddUser(string p_username, Action<AddUserResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_username))
				throw new ArgumentException("Invalid username.");

			// Escaping keeps characters such as spaces or slashes in the username from splitting
			// or breaking the path.
			return PlatformCaller.Call<AddUserResult>("users/add/" + PlatformUtil.EscapeParam(p_username), p_callback);
		}

		public PlatformCaller.CallInstance SetRating(string p_userId, double p_rating, Action<SetRatingResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

			// ToString uses the invariant culture, so 1.5 is always sent as "1.5".
			return PlatformCaller.Call<SetRatingResult>("users/" + p_userId + "/setRating/" + p_rating.ToString(CultureInfo.InvariantCulture), p_callback);
		}

		/// <summary>
		/// Both the id and the list must be non-null, and an empty list is allowed. With p_doPost
		/// false, the serialized list becomes the last path segment with no escaping here.
		/// </summary>
		public PlatformCaller.CallInstance SetFriendsList(string p_userId, List<string> p_friendsList, Action<SetFriendsListResult> p_callback, bool p_doPost = true)
		{
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

			if (null == p_friendsList)
				throw new ArgumentException("Invalid friends list.");
			
			var json = PlatformUtil.ListToJSON(p_friendsList);

            if (p_doPost)
            {
                return PlatformCaller.Call<SetFriendsListResult>("users/" + p_userId + "/setFriendsList", CallMethod.Post, json, p_callback);
            }
            else
            {
                return PlatformCaller.Call<SetFriendsListResult>("users/" + p_userId + "/setFriendsList/" + json, p_callback);
            }
		}

		/// <summary>
		/// Both lists are required, even when one of them is empty. Passing an empty list rather
		/// than null is how a caller adds without removing, or removes without adding.
		/// </summary>
		public PlatformCaller.CallInstance UpdateFriendsList(string p_userId, List<string> p_friendsToAdd, List<string> p_friendsToRemove, 
            Action<SetFriendsListResult> p_callback, bool p_doPost = true)
		{
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

			if (null == p_friendsToAdd)
				throw new ArgumentException("Invalid friends to add list.");
			
			if (null == p_friendsToRemove)
				throw new ArgumentException("Invalid friends to remove list.");
			
			var jsonAdd = PlatformUtil.ListToJSON(p_friendsToAdd);
			var jsonRemove = PlatformUtil.ListToJSON(p_friendsToRemove);

			if (p_doPost)
            {
                // The body is assembled by hand as
                // {"friendsToAdd":<jsonAdd>,"friendsToRemove":<jsonRemove>}. The lists are
                // inserted as already-serialized JSON, so they must not be quoted again.
                var sb = new StringBuilder();
                sb.Append("{");
                sb.Append("\"friendsToAdd\":").Append(jsonAdd);
                sb.Append(",\"friendsToRemove\":").Append(jsonRemove);
                sb.Append("}");
				return PlatformCaller.Call<SetFriendsListResult>("users/" + p_userId + "/updateFriendsList", CallMethod.Post, sb.ToString(), p_callback);
			}
            else
                return PlatformCaller.Call<SetFriendsListResult>("users/" + p_userId + "/updateFriendsList/" + jsonAdd + "/" + jsonRemove, p_callback);
		}

        /// <summary>
        /// UpdateRank takes only the user id. It sends no ranking value, and the callback receives
        /// just a status.
        /// </summary>
        public PlatformCaller.CallInstance UpdateRank(string p_userId, Action<UpdateRankResult> p_callback)
        {
            if (string.IsNullOrEmpty(p_userId))
                throw new ArgumentException("Invalid user id.");

            return PlatformCaller.Call<UpdateRankResult>("users/" + p_userId + "/updateRank", p_callback);
        }
	}
}
