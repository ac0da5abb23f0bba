/*
 * Describes the game and matchmaking payloads and wraps their endpoints. GameInfo and
 * MatchmakingInfo travel in the result field of the Result<T> subclasses. The remove, renew and
 * clear-matchmaking responses are plain BaseResult types that carry only status and error data.
 * Each Games method checks its arguments and throws ArgumentException before any call is made. It
 * then builds a path under "games/" and passes it to PlatformCaller.Call, either with the data
 * placed in the path or, for the POST variants, as a JSON body built by PlatformUtil.
 */
using System;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Platform.v10.Call;

namespace Branevia.SuperstarSoccer.Platform.v10
{
    // @DataStruct(GameInfo)
    public class GameInfo
    {
        /// <summary>
        /// These field names match the dictionary keys that AddGame sends: region, playerId,
        /// playerName and playerSocialName.
        /// </summary>
        public string _id;
        public string region;
        public string playerId;
        public string playerName;
        public string playerSocialName;
    };

    // @DataStruct(MatchmakingInfo)
    public class MatchmakingInfo
    {
        public string status;
        public string roomId;
    };

    // @ResponseType(GetGameById)
    public class GetGameByIdResult : Result<GameInfo>
    {
    }

    // @ResponseType(GetGameByPlayerList)
    public class GetGameByPlayerListResult : Result<List<GameInfo>>
    {
    }

    // @ResponseType(GetGameByPlayerFriends)
    public class GetGameByPlayerFriendsResult : Result<List<GameInfo>>
    {
    }

    // @ResponseType(AddGame)
    public class AddGameResult : Result<GameInfo>
    {
    }

    // @ResponseType(RemoveGame)
    public class RemoveGameResult : BaseResult
    {
    }

    // @ResponseType(RenewGame)
    public class RenewGameResult : BaseResult
    {
    }

    // @ResponseType(Matchmake)
    public class MatchmakeResult : Result<MatchmakingInfo>
    {
    }

    // @ResponseType(ClearMatchmaking)
    public class ClearMatchmakingResult : BaseResult
    {
    }

	// @APIWrapper(Games)
	public class Games
	{
		public PlatformCaller.CallInstance GetGameById(string p_id, Action<GetGameByIdResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_id))
				throw new ArgumentException("Invalid game id.");

			return PlatformCaller.Call<GetGameByIdResult>("games/" + p_id, p_callback);
		}

		/// <summary>
		/// A null list throws, but an empty list is accepted. With p_doPost true the JSON goes in a
		/// POST body. With false the JSON text is appended to the path as is, with no escaping
		/// applied here.
		/// </summary>
		public PlatformCaller.CallInstance GetGameByPlayerList(List<string> p_playerIds, Action<GetGameByPlayerListResult> p_callback, bool p_doPost = true)
		{
			if (null == p_playerIds)
				throw new ArgumentException("Invalid player id list.");

			var json = PlatformUtil.ListToJSON(p_playerIds);

            if (p_doPost)
    			return PlatformCaller.Call<GetGameByPlayerListResult>("games/findByPlayerList", CallMethod.Post, json, p_callback);
            else
                return PlatformCaller.Call<GetGameByPlayerListResult>("games/findByPlayerList/" + json, p_callback);
		}

		public PlatformCaller.CallInstance GetGameByPlayerFriends(string p_userId, Action<GetGameByPlayerFriendsResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

			return PlatformCaller.Call<GetGameByPlayerFriendsResult>("games/findForPlayerFriends/" + p_userId, p_callback);
		}

		/// <summary>
		/// The four arguments are checked in order, and the first null or empty one throws. No
		/// later check runs after that.
		/// </summary>
		public PlatformCaller.CallInstance AddGame(string p_region, string p_playerId, string p_playerName, string p_playerSocialName, Action<AddGameResult> p_callback)
		{
			if (string.IsNullOrEmpty(p_region))
				throw new ArgumentException("Invalid region.");

			if (string.IsNullOrEmpty(p_playerId))
				throw new ArgumentException("Invalid player ID.");

			if (string.IsNullOrEmpty(p_playerName))
				throw new ArgumentException("Invalid player name.");

			if (string.IsNullOrEmpty(p_playerSocialName))
				throw new ArgumentException("Invalid player social name.");

            // The keys are built by hand and must match the GameInfo field names for the returned
            // game to line up with what was sent.
            var dict = new Dictionary<string, string>();
            dict["region"] = p_region;
            dict["playerId"] = p_playerId;
            dict["playerName"] = p_playerName;
            dict["playerSocialName"] = p_playerSocialName;

			string jsonData = PlatformUtil.DictionaryToJSON(dict);
            // Every AddGame call writes its JSON body to the Unity console.
            UnityEngine.Debug.Log(jsonData);
			return PlatformCaller.Call<AddGameResult>("games/new", CallMethod.Post, jsonData, p_callback);
		}

		/// <summary>
		/// The callback defaults to null, so callers can fire the removal without handling the
		/// result.
		/// </summary>
		public PlatformCaller.CallInstance RemoveGame(string p_id, Action<RemoveGameResult> p_callback = null)
		{
			if (string.IsNullOrEmpty(p_id))
				throw new ArgumentException("Invalid game id.");

			return PlatformCaller.Call<RemoveGameResult>("games/" + p_id + "/remove", p_callback);
		}

		/// <summary>
		/// RenewGame follows the same pattern as RemoveGame: only the id is checked, and the
		/// callback is optional.
		/// </summary>
		public PlatformCaller.CallInstance RenewGame(string p_id, Action<RenewGameResult> p_callback = null)
		{
			if (string.IsNullOrEmpty(p_id))
				throw new ArgumentException("Invalid game id.");

			return PlatformCaller.Call<RenewGameResult>("games/" + p_id + "/renew", p_callback);
		}

        /// <summary>
        /// The ratings are formatted with the invariant culture, so a dot decimal separator is
        /// used in the path. Only the user id is checked; an empty region leaves an empty path
        /// segment.
        /// </summary>
        public PlatformCaller.CallInstance Matchmake(string p_region, string p_userId, double p_rating, double p_minRange, double p_maxRange, Action<MatchmakeResult> p_callback)
        {
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

            // For example, region "eu", user "u1", rating 1500.5, min 100 and max 200 give
            // "games/matchmake/eu/u1/1500.5/100/200".
            return PlatformCaller.Call<MatchmakeResult>(string.Format(System.Globalization.CultureInfo.InvariantCulture, "games/matchmake/{0}/{1}/{2}/{3}/{4}", p_region, p_userId, p_rating, p_minRange, p_maxRange), p_callback);
        }

        public PlatformCaller.CallInstance ClearMatchmaking(string p_region, string p_userId, Action<ClearMatchmakingResult> p_callback = null)
        {
			if (string.IsNullOrEmpty(p_userId))
				throw new ArgumentException("Invalid user id.");

            // Only strings are formatted here, so culture does not matter. An empty region yields
            // "games/clearMatchmaking//u1".
            return PlatformCaller.Call<ClearMatchmakingResult>(string.Format("games/clearMatchmaking/{0}/{1}", p_region, p_userId), p_callback);
        }
	}
}
