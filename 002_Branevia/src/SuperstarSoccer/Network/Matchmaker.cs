/*
 * Sets up two-player matches through static coroutines that share static state. Matchmake aborts
 * any running session, picks a connection mode and starts one routine per kind; each routine ends
 * by sending team data and setting MatchIsReady. Online casual and ranked games search the backend
 * with a rating window that widens over time, and move to the next region after RenewGamePeriod
 * seconds. LAN casual games scan for '@'-prefixed rooms and otherwise host one, while friend games
 * wait for SetRoomToJoin or CreateRoomForJoining. Every launched coroutine is tracked in
 * m_currentRoutines, so AbortMatchmaking can stop them all, clear backend entries and disconnect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using Branevia.SuperstarSoccer.Network.Handlers.Match;
using Branevia.SuperstarSoccer.Platform;
using Branevia.SuperstarSoccer.Platform.v10;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.Signals;
using Branevia.SuperstarSoccer.SocialFeatures;
using Branevia.SuperstarSoccer.UI.Common.Controller;
using Branevia.SuperstarSoccer.UI.MainMenu.Flow;
using Branevia.Utilities;
using static Branevia.Utilities.CoroutineTools;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network
{
    /// <summary>
    /// All members are static, so there is a single matchmaking session per process, and each
    /// Matchmake call replaces the one in progress.
    /// </summary>
    public class Matchmaker
    {
        /// <summary>
        /// IsAutomaticMatchmaking treats only the two non-friend Online values as automatic;
        /// Matchmake rejects None with an error log after aborting the running session.
        /// </summary>
        public enum MatchmakingType
        {
            None,
            OnlineCasual,
            OnlineRanked,
            OnlineFriend,
            LANCasual,
            LANFriend
        }

        /// <summary>
        /// Marks rooms hosted by the LAN casual path, and CasualMatchRoutine joins only names that
        /// start with it; friend rooms use the '$' form from GetRoomName instead.
        /// </summary>
        private const string MatchMakingRoomPrefix = "@";

        /// <summary>
        /// Seconds WaitForFriendRoomRoutine sleeps after each friend room refresh has finished,
        /// before starting the next.
        /// </summary>
        private const float UpdateFriendRoomsPeriod = 3f;

        /// <summary>
        /// Serves two purposes: how long BackendMatchmaking stays in one region before switching,
        /// and the interval between RenewGame calls on a hosted online friend game.
        /// </summary>
        private const float RenewGamePeriod = 10f;

        /// <summary>
        /// CheckClientVersion passes only on an exact match with the peer's value.
        /// </summary>
        public const int GameClientVersion = 1;

        /// <summary>
        /// Set false by Matchmake and true as the last step of each match routine, after team data
        /// is sent and, for cloud games, after the version check passes.
        /// </summary>
        public static bool MatchIsReady = false;

        /// <summary>
        /// Reused buffer that is cleared and refilled by NetworkManager.GetOpenRooms on each 0.1
        /// second scan in CasualMatchRoutine.
        /// </summary>
        private static List<RoomInfo> m_openRooms = new List<RoomInfo>();
        /// <summary>
        /// Holds proxies started by Matchmake, InvokeCoroutine and SpecificMatchRoutine; finished
        /// proxies stay until AbortCoroutines stops and clears the whole list.
        /// </summary>
        private static List<CoroutineProxy> m_currentRoutines = new List<CoroutineProxy>();

        /// <summary>
        /// Only SetRoomToJoin writes this; SpecificMatchRoutine passes it to
        /// NetworkManager.Initialize for online friend games.
        /// </summary>
        private static string m_regionToJoin = null;
        /// <summary>
        /// A non-empty value, or m_shouldCreateRoom being true, releases the friend wait loops;
        /// Matchmake and AbortMatchmaking clear it.
        /// </summary>
        private static string m_roomToJoin = null;
        /// <summary>
        /// Set true by CreateRoomRoutine and by a successful JoinRoomRoutine; callers reset it to
        /// false and loop until it turns true.
        /// </summary>
        private static bool m_joinedRoom = false;
        /// <summary>
        /// Set by CreateRoomForJoining and cleared by SetRoomToJoin and by every abort; it picks
        /// hosting over joining in SpecificMatchRoutine.
        /// </summary>
        private static bool m_shouldCreateRoom = false;
        /// <summary>
        /// Backend id of the hosted online friend game; ClearCreatedGame removes the listing and
        /// resets it to null.
        /// </summary>
        private static string m_createdRoomId = null;

        /// <summary>
        /// False until the first full SetFriendsList reply arrives; later refreshes send only the
        /// differences through UpdateFriendsList.
        /// </summary>
        private static bool m_hasSentFriendList = false;
        /// <summary>
        /// True from the start of a refresh until the GetGameByPlayerFriends callback ends;
        /// WaitForFriendRoomRoutine yields while it is set.
        /// </summary>
        private static bool m_isUpdatingFriendRooms = false;
        /// <summary>
        /// Friend ids already sent to the backend; m_friendsToAdd and m_friendsToRemove are scratch
        /// lists rebuilt on each refresh.
        /// </summary>
        private static List<string> m_onlineFriends = new List<string>();
        private static List<string> m_friendsToAdd = new List<string>();
        private static List<string> m_friendsToRemove = new List<string>();
        /// <summary>
        /// Keyed by backend game _id; each value is a RoomInfo whose Name uses the '$id|playerId'
        /// form.
        /// </summary>
        private static Dictionary<string, RoomInfo> m_openFriendRooms = new Dictionary<string, RoomInfo>();

        /// <summary>
        /// The Done flag is cleared at the start of CloudBasedMatchRoutine and set by
        /// CheckClientVersion, and the routine waits for it before reading Status.
        /// </summary>
        private static bool m_clientVersionCheckDone = false;
        private static bool m_clientVersionCheckStatus = false;

        /// <summary>
        /// Each Matchmake call takes the next value, and the routines use it only in their log
        /// lines.
        /// </summary>
        private static int m_nextID = 0;

        /// <summary>
        /// Returns true only for OnlineCasual and OnlineRanked, the kinds matched by rating through
        /// the backend without the player choosing an opponent.
        /// </summary>
        public static bool IsAutomaticMatchmaking(MatchmakingType p_type)
        {
            switch (p_type)
            {
                case MatchmakingType.OnlineCasual:
                case MatchmakingType.OnlineRanked:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Set only after Matchmake accepts the type. Routines read it to choose friend behaviour
        /// and which rating to report, and RepeatLastMatchmaking reuses it.
        /// </summary>
        public static MatchmakingType LastMatchmakingType { get; private set; }

        private static void Log(string p_message, params object[] p_args)
        {
        }

        /// <summary>
        /// Records the peer's version and marks the check done. Equal versions pass. If the peer's
        /// version is higher, a YourClientIsOutOfDate popup shows and the menu flow is cancelled.
        /// If ours is higher, only friend matches show OtherPlayerClientIsOutOfDate and cancel. For
        /// example, ours 1 and peer 0 in OnlineRanked leaves the status false with no popup, and
        /// CloudBasedMatchRoutine then restarts matchmaking.
        /// </summary>
        public static void CheckClientVersion(int p_otherClientVersion)
        {
            Log("CheckClientVersion: " + p_otherClientVersion);

            // True for the two friend kinds, which are the only ones where a newer local client
            // reports the peer as out of date.
            bool bothPlayersHaveClients = LastMatchmakingType == MatchmakingType.LANFriend || LastMatchmakingType == MatchmakingType.OnlineFriend;
            m_clientVersionCheckDone = true;
            if (p_otherClientVersion == GameClientVersion)
            {
                m_clientVersionCheckStatus = true;
            }
            else
            {
                bool foundError = false;
                GenericPopupController.DialogTypes dialogType = GenericPopupController.DialogTypes.YourClientIsOutOfDate;
                if (GameClientVersion < p_otherClientVersion)
                {
                    dialogType = GenericPopupController.DialogTypes.YourClientIsOutOfDate;
                    foundError = true;
                }
                else if (bothPlayersHaveClients)
                {
                    dialogType = GenericPopupController.DialogTypes.OtherPlayerClientIsOutOfDate;
                    foundError = true;
                }

                if (foundError)
                {
                    GenericPopupController.CallDialog(dialogType);
                    MainMenuFlowManager.CancelFlow(true);
                }
                // Every mismatch branch ends with a false status, whether or not a popup was
                // shown.
                m_clientVersionCheckStatus = false;
            }
        }

        /// <summary>
        /// Targets a room taken from GetOpenFriendRooms. Setting the name releases the waits in
        /// SpecificMatchRoutine and WaitForFriendRoomRoutine and turns off hosting.
        /// </summary>
        public static void SetRoomToJoin(RoomInfo p_roomInfo)
        {
            m_regionToJoin = p_roomInfo.Region;
            m_roomToJoin = p_roomInfo.Name;
            m_shouldCreateRoom = false;
        }

        /// <summary>
        /// Appends to p_result without clearing it first, so callers pass an empty list to get only
        /// the current friend rooms.
        /// </summary>
        public static void GetOpenFriendRooms(List<RoomInfo> p_result)
        {
            p_result.AddRange(m_openFriendRooms.Values);
        }

        /// <summary>
        /// For example, id abc and player p1 give '$abc|p1'. The host in CreateRoomRoutine and
        /// joiners in UpdateFriendRooms both build names this way, so they arrive at the same room.
        /// </summary>
        private static string GetRoomName(string p_id, string p_playerName)
        {
            return '$' + p_id + '|' + p_playerName;
        }

        /// <summary>
        /// Syncs the social friends list to the backend, then asks for games hosted by those
        /// friends and mirrors them into m_openFriendRooms. Without an online account or a social
        /// login it logs a warning and returns before setting m_isUpdatingFriendRooms, so the
        /// waiting routine just sleeps and retries. The send step is SetFriendsList on the first
        /// call, UpdateFriendsList when the list changed, and otherwise nothing before the query.
        /// </summary>
        private static void UpdateFriendRooms()
        {
            if (!ProfileFacade.HasOnlineAccount())
            {
                Debug.LogWarning("[Matchmaker] Trying to read friend rooms but player has no online account.");
                return;
            }
            if (!SocialManager.IsAuthenticated)
            {
                Debug.LogWarning("[Matchmaker] Trying to read friend rooms but social manager was not authenticated.");
                return;
            }
            SocialManager.Instance.RefreshFriends();

            // Set before any asynchronous call, so the waiting routine holds until the
            // GetGameByPlayerFriends callback clears it.
            m_isUpdatingFriendRooms = true;
            string playerUserId = ProfileFacade.GetPlayerAccountID();

            // Runs once the friend list has reached the backend, or right away when there was
            // nothing to send.
            Action postUpdateFriends = delegate
                {
                    PlatformFacade.Games.GetGameByPlayerFriends(playerUserId, delegate(GetGameByPlayerFriendsResult result)
                        {
                            List<GameInfo> games = result.result;
                            bool removedFromList = true;

                            // Each pass removes at most one stale key and restarts, so the
                            // dictionary is never changed while its Keys are being enumerated.
                            // With keys A, B and C and a game only for B, pass one drops A, pass
                            // two drops C and pass three ends.
                            while (removedFromList)
                            {
                                removedFromList = false;
                                foreach (string key in m_openFriendRooms.Keys)
                                {
                                    bool containsKey = false;
                                    for (int i = 0; i < games.Count; i++)
                                    {
                                        if (games[i]._id == key)
                                        {
                                            containsKey = true;
                                            break;
                                        }
                                    }

                                    if (!containsKey)
                                    {
                                        m_openFriendRooms.Remove(key);
                                        removedFromList = true;
                                        break;
                                    }
                                }
                            }

                            // Ids already present keep their existing RoomInfo, so each game id
                            // gets one entry and later replies don't refresh its fields.
                            for (int i = 0; i < games.Count; i++)
                            {
                                GameInfo game = games[i];
                                if (!m_openFriendRooms.ContainsKey(game._id))
                                {
                                    RoomInfo ri = new RoomInfo();
                                    ri.Name = GetRoomName(game._id, game.playerId);
                                    ri.Region = game.region;
                                    ri.FriendName = game.playerName;
                                    ri.FriendSocialName = game.playerSocialName;
                                    ri.RoomType = RoomInfo.FriendRoomType.GooglePlayGames;

                                    m_openFriendRooms.Add(game._id, ri);
                                }
                            }
                            m_isUpdatingFriendRooms = false;
                        }
                    );
                };

            // Starts with every known friend as a removal candidate; the loop below strikes out
            // each one still listed.
            m_friendsToAdd.Clear();
            m_friendsToRemove.Clear();
            m_friendsToRemove.AddRange(m_onlineFriends);

            for (int i = 0; i < SocialManager.FriendsList.Length; i++)
            {
                var friend = SocialManager.FriendsList[i];

                // A friend not yet in m_onlineFriends is queued to add, while one already present
                // stays; friends in m_onlineFriends no longer listed are queued to remove and dropped.
                bool isCurrentlyFriend = m_onlineFriends.Contains(friend.id);
                if (!isCurrentlyFriend)
                {
                    m_friendsToAdd.Add(friend.id);
                    m_onlineFriends.Add(friend.id);
                }
                else if (isCurrentlyFriend)
                {
                    m_friendsToRemove.Remove(friend.id);
                }
            }
            // For example, with known {a, b} and a new list {b, c}, c is queued to add and added,
            // b is struck from removal, and a stays queued and is removed here, leaving {b, c}.
            for (int i = 0; i < m_friendsToRemove.Count; i++)
            {
                m_onlineFriends.Remove(m_friendsToRemove[i]);
            }

            // The first send passes only m_friendsToAdd, which holds every listed friend on the
            // first call because m_onlineFriends starts empty.
            if (!m_hasSentFriendList)
            {
                PlatformFacade.Users.SetFriendsList(playerUserId, m_friendsToAdd,
                    delegate(SetFriendsListResult result)
                    {
                        m_hasSentFriendList = true;
                        postUpdateFriends();
                    }, true);
            }
            else if (m_friendsToAdd.Count > 0 || m_friendsToRemove.Count > 0)
            {
                PlatformFacade.Users.UpdateFriendsList(playerUserId, m_friendsToAdd, m_friendsToRemove,
                    delegate(SetFriendsListResult result)
                    {
                        postUpdateFriends();
                    }, true);
            }
            else
            {
                postUpdateFriends();
            }
        }

        /// <summary>
        /// Switches a friend match to hosting by clearing any chosen room and setting the flag that
        /// sends SpecificMatchRoutine to CreateRoomRoutine.
        /// </summary>
        public static void CreateRoomForJoining()
        {
            Log("CreateRoomForJoining");
            m_roomToJoin = null;
            m_shouldCreateRoom = true;
        }

        /// <summary>
        /// Skips null entries, then clears the list, which also drops proxies that have already
        /// finished.
        /// </summary>
        private static void AbortCoroutines()
        {
            Log("AbortCoroutines");
            for (int i = 0; i < m_currentRoutines.Count; i++)
            {
                if (m_currentRoutines[i] == null)
                {
                    continue;
                }
                m_currentRoutines[i].StopCoroutine();
            }
            m_currentRoutines.Clear();
        }

        /// <summary>
        /// Registers the nested routine's proxy so an abort stops it too; the returned Coroutine
        /// lets the caller yield until the nested routine ends.
        /// </summary>
        private static Coroutine InvokeCoroutine(IEnumerator p_routine)
        {
            CoroutineProxy routine = CoroutineTools.Invoke(p_routine);
            m_currentRoutines.Add(routine);

            return routine.Coroutine;
        }

        /// <summary>
        /// Stops all tracked routines, clears the backend matchmaking entry, disconnects, resets
        /// the room flags and removes any hosted friend game listing. LastMatchmakingType,
        /// MatchIsReady, m_regionToJoin and m_matchmakingUserId are left as they were.
        /// </summary>
        public static void AbortMatchmaking()
        {
            Log("AbortMatchmaking");
            AbortCoroutines();
            AbortBackendMatchmaking();
            if (NetworkManager.IsConnected)
            {
                NetworkManager.Disconnect();
            }

            m_roomToJoin = null;
            m_joinedRoom = false;
            m_shouldCreateRoom = false;
            ClearCreatedGame();
        }

        /// <summary>
        /// Restarts with the last kind after a full abort; when no matchmaking has been started,
        /// only the abort happens.
        /// </summary>
        public static void RepeatLastMatchmaking()
        {
            Log("RepeatLastMatchmaking");
            bool value = m_shouldCreateRoom;
            AbortMatchmaking();
            if (MatchmakingType.None != LastMatchmakingType)
            {
                m_shouldCreateRoom = value;
                Matchmake(LastMatchmakingType);
            }
        }

        public static void Matchmake(MatchmakingType p_matchmakingType)
        {
            // Taken before the abort, so each call gets a distinct value even when it returns
            // early.
            int id = m_nextID++;
            Log("Matchmake {0} id={1}", p_matchmakingType, id);
            AbortMatchmaking();
            float minTime = 2f;
            float timeVariation = 2f;
            // Online casual and ranked connect over the internet, and LAN kinds connect locally.
            // Online friend waits to connect until SpecificMatchRoutine knows a region. The LAN
            // values give CasualMatchRoutine a search window of 1.5 plus up to 4 seconds.
            switch (p_matchmakingType)
            {
                case MatchmakingType.OnlineCasual:
                case MatchmakingType.OnlineRanked:
                    NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet);
                    break;
                case MatchmakingType.OnlineFriend:
                    break;
                case MatchmakingType.LANCasual:
                case MatchmakingType.LANFriend:
                    NetworkManager.Initialize(NetworkManager.ConnectionModes.LocalNetwork);
                    minTime = 1.5f;
                    timeVariation = 4f;
                    break;
                default:
                    UnityEngine.Debug.LogErrorFormat("[MatchMaker] Matchmaking not implemented for {0}", p_matchmakingType);
                    return;
            }

            // Reached only after the type switch, so an unsupported type leaves MatchIsReady and
            // LastMatchmakingType untouched.
            MatchIsReady = false;
            LastMatchmakingType = p_matchmakingType;
            m_roomToJoin = null;
            switch (p_matchmakingType)
            {
                case MatchmakingType.OnlineCasual:
                    // The rating passed here is the centre of the backend's search window; the two
                    // Online kinds differ only in which rating they pass.
                    m_currentRoutines.Add(CoroutineTools.Invoke(CloudBasedMatchRoutine(ProfileFacade.GetPlayerCasualRating(), id)));
                    break;
                case MatchmakingType.OnlineRanked:
                    m_currentRoutines.Add(CoroutineTools.Invoke(CloudBasedMatchRoutine(ProfileFacade.GetPlayerRankedRating(), id)));
                    break;

                case MatchmakingType.LANCasual:
                    m_currentRoutines.Add(CoroutineTools.Invoke(CasualMatchRoutine(minTime, timeVariation, id)));
                    break;

                case MatchmakingType.OnlineFriend:
                case MatchmakingType.LANFriend:
                    m_currentRoutines.Add(CoroutineTools.Invoke(SpecificMatchRoutine(id)));
                    break;
            }
        }

        /// <summary>
        /// Finds an opponent through the backend. In each region it registers a fresh GUID and asks
        /// for a match within a rating window that widens by 75 per attempt, clamped to 0 to 3000.
        /// A create_room reply hosts a two-slot room under the returned id, and join_room retries
        /// joining that id for up to 8 seconds. Then it waits up to 8 seconds for two clients; on
        /// failure it clears the entry, waits 1 second and widens the window.
        /// </summary>
        private static IEnumerator BackendMatchmaking(double p_rating)
        {
            NetworkManager.ClientsReady = 1;
            NetworkManager.RemoteTeamWasSelected = false;
            int regionOffset = 0;
            bool matchmakingFinished = false;
            while (!matchmakingFinished)
            {
                Log("Waiting for state == JoinedLobby");
                while (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby)
                {
                    yield return null;
                }
                string region = NetworkManager.CurrentRegion;
                // Stored in the static field so AbortBackendMatchmaking can clear the same entry
                // if the search is cancelled; the clear right after removes any older entry under
                // this id.
                m_matchmakingUserId = Guid.NewGuid().ToString();
                PlatformFacade.Games.ClearMatchmaking(region, m_matchmakingUserId);

                int ratingLimitCount = 1;
                float startTimeInRegion = Time.time;
                // Measured from entering this region's lobby, and checked only between attempts,
                // so one long attempt can run past RenewGamePeriod.
                while (Time.time - startTimeInRegion < RenewGamePeriod)
                {
                    // For example, rating 1000 asks 925 to 1075 on attempt 1, 850 to 1150 on
                    // attempt 2 and 775 to 1225 on attempt 3; rating 50 on attempt 1 gives 0 to
                    // 125 because of the lower clamp.
                    double ratingLimit = ratingLimitCount * 75d;
                    double minRating = Math.Max(0d, p_rating - ratingLimit);
                    double maxRating = Math.Min(3000d, p_rating + ratingLimit);
                    Log("Try to join room with range: {0} - {1}", minRating, maxRating);

                    MatchmakingInfo returnInfo = null;
                    bool matchmakeReturned = false;

                    PlatformFacade.Games.Matchmake(region, m_matchmakingUserId, p_rating, minRating, maxRating, 
                        delegate(MatchmakeResult result)
                        {
                            matchmakeReturned = true;
                            returnInfo = result.result;
                            if (!result.Success)
                            {
                                Debug.LogErrorFormat("Error in matchmaking: {0}", result.error);
                            }
                        });

                    // Yields until the callback runs. If returnInfo comes back null, the attempt
                    // skips both room steps and falls through to the retry.
                    while (!matchmakeReturned)
                    {
                        yield return null;
                    }

                    float maxJoinTimeout = 8f;
                    float elapsed = 0f;
                    bool matchmakingReturned = false;
                    bool matchmakingWorked = false;
                    if (returnInfo != null)
                    {
                        // A status other than create_room or join_room leaves matchmakingReturned
                        // false, so the attempt just waits 1 second and widens.
                        switch (returnInfo.status)
                        {
                            case "create_room":
                                matchmakingReturned = true;
                                Log("Matchmaker returned create_room id:{0}", returnInfo.roomId);
                                NetworkManager.CreateRoom(returnInfo.roomId, 2);
                                break;
                            case "join_room":
                                matchmakingReturned = true;
                                Log("Matchmaker returned join_room id:{0}", returnInfo.roomId);
                                yield return new WaitForSeconds(0.5f);
                                // Each try sends JoinRoom, waits 0.5 seconds, then waits while
                                // still joining. Unscaled delta keeps the timeout independent of
                                // Time.timeScale, and the loop ends early once in game.
                                while (elapsed < maxJoinTimeout)
                                {
                                    Log("Try to join.");
                                    NetworkManager.JoinRoom(returnInfo.roomId);
                                    yield return new WaitForSeconds(0.5f);
                                    elapsed += 0.5f;

                                    while (elapsed < maxJoinTimeout && NetworkManager.ConnectionState == NetworkManager.ConnectionStates.JoiningGame)
                                    {
                                        yield return null;
                                        elapsed += Time.unscaledDeltaTime;
                                    }

                                    if (NetworkManager.IsInGame)
                                    {
                                        Log("Joined.");
                                        break;
                                    }
                                }

                                break;
                        }
                    }
                    // Both room paths continue here. Success needs two clients within 8 more
                    // seconds: a host waits for a guest, and a guest confirms the host is present.
                    if (matchmakingReturned)
                    {
                        elapsed = 0f;
                        while (elapsed < maxJoinTimeout)
                        {
                            elapsed += Time.unscaledDeltaTime;

                            if (NetworkManager.ClientsInRoom == 2)
                            {
                                matchmakingWorked = true;
                                break;
                            }

                            yield return null;
                        }

                        if (matchmakingWorked)
                        {
                            Log("Matchmaking worked.");
                            matchmakingFinished = true;
                            // Leaves the attempt loop; matchmakingFinished also ends the region
                            // loop.
                            break;
                        }
                        Log("Timed out waiting for other player. Clearing matchmaking.");
                        // Removes this user's queue entry before the next, wider attempt.
                        PlatformFacade.Games.ClearMatchmaking(region, m_matchmakingUserId);
                    }

                    Log("Matchmaking didn't work. Try again");
                    yield return new WaitForSeconds(1f);

                    ratingLimitCount++;
                }

                // Disconnecting and reinitializing with a larger offset moves to another region,
                // and the outer loop then waits for that region's lobby before registering again.
                if (!matchmakingFinished)
                {
                    regionOffset = regionOffset + 1;
                    Log("No match in this region, trying the next one (offset = {0})", regionOffset);
                    NetworkManager.Disconnect();
                    NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet, p_regionOffset: regionOffset);
                }
            }
            // After a match is found, this removes the queue entry in the region where it
            // happened.
            PlatformFacade.Games.ClearMatchmaking(NetworkManager.CurrentRegion, m_matchmakingUserId);
        }

        /// <summary>
        /// Does nothing while m_matchmakingUserId is empty, which holds until the first backend
        /// search sets it; after that, each abort clears the last id in the current region.
        /// </summary>
        private static void AbortBackendMatchmaking()
        {
            if (!string.IsNullOrEmpty(m_matchmakingUserId))
            {
                PlatformFacade.Games.ClearMatchmaking(NetworkManager.CurrentRegion, m_matchmakingUserId);
            }
        }
        
        /// <summary>
        /// Runs the backend search, then waits for the in-game state and sets up sides. The host
        /// takes the left side and a random owned stadium and waits for the second client. The
        /// guest takes the right side and requests match data after a 0.3 second pause. Both then
        /// send formation and player info and wait for CheckClientVersion. A failed check restarts
        /// matchmaking; a passed one may dispatch OnLocalTeamSelected and sets MatchIsReady.
        /// </summary>
        private static IEnumerator CloudBasedMatchRoutine(double p_rating, int p_id)
        {
            Log("CloudBasedMatchRoutine");
            // Cleared before the search so a result left from an earlier match cannot release the
            // version wait below.
            m_clientVersionCheckDone = false;

            // Going through InvokeCoroutine registers the nested search, so an abort stops it
            // along with this routine.
            yield return InvokeCoroutine(BackendMatchmaking(p_rating));

            Log("BackendMatchmaking returned, joining room.");

            while (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InGame)
            {
                yield return null;
            }

            if (NetworkManager.IsHost)
            {
                Log("Is host");
                StadiumModel stadium = ProfileFacade.GetRandomOwnedStadium();
                NetworkManager.StadiumWasSelected = true;
                GameFlowFacade.SetStadium(stadium, true);

                Log("Set stadium to " + stadium);
                Log("-- id: {0}", p_id);

                GameFlowFacade.SetLocalTeam(FieldSide.Left);
                GameFlowFacade.SetTeamControl(FieldSide.Right, TeamControl.RemotePlayer);

                SetPlayerInfo(FieldSide.Left);

                while (NetworkManager.ClientsInRoom < 2)
                {
                    yield return null;
                }

                Log("Second player is in.");
            }
            else
            {
                Log("Joined room as guest.");
                GameFlowFacade.SetLocalTeam(FieldSide.Right);
                GameFlowFacade.SetTeamControl(FieldSide.Left, TeamControl.RemotePlayer);

                yield return new WaitForSeconds(0.3f);
                MatchInfoHandler.RequestMatchData();

                SetPlayerInfo(FieldSide.Right);
            }

            Log("Send match data.");
            // Both handlers receive NetworkManager.LocalTeam, so this step runs only after the
            // SetLocalTeam call in either branch above.
            TeamFormation myTeamFormation = GameFlowFacade.GetMatchInfo().MyTeam.Formation;
            MatchInfoHandler.HandleTeamFormationUpdated(NetworkManager.LocalTeam, myTeamFormation);
            MatchInfoHandler.HandlePlayerInfoUpdated(NetworkManager.LocalTeam, GameFlowFacade.GetMatchInfo().GetPlayer(NetworkManager.LocalTeam));

            Log("Wait for client version check");
            while (!m_clientVersionCheckDone)
            {
                yield return null;
            }
            
            // A failed check aborts the whole session and starts it again with the same kind;
            // mismatches that showed a popup have already cancelled the menu flow in
            // CheckClientVersion.
            if (!m_clientVersionCheckStatus)
            {
                Log("Client version check failed.");
                RepeatLastMatchmaking();
                yield break;
            }
            else
            {
                Log("Client version check passed.");
            }

            if (NetworkManager.LocalTeamWasSelected)
            {
                Log("Send team selected event.");
                Signals.Network.OnLocalTeamSelected.Dispatch();
            }
            Log("Match is ready.");
            MatchIsReady = true;

        }

        /// <summary>
        /// GUID registered with backend matchmaking; it starts empty, so AbortBackendMatchmaking
        /// does nothing before the first search.
        /// </summary>
        private static string m_matchmakingUserId = string.Empty;

        /// <summary>
        /// Gives MatchMakingRoomPrefix followed by a new GUID, the form CasualMatchRoutine looks
        /// for when choosing a room.
        /// </summary>
        private static string GetRandomRoomName()
        {
            return MatchMakingRoomPrefix + Guid.NewGuid().ToString();
        }

        /// <summary>
        /// Removes the backend listing of a hosted online friend game and forgets its id; called
        /// once the guest arrives and on every abort.
        /// </summary>
        private static void ClearCreatedGame()
        {
            if (!string.IsNullOrEmpty(m_createdRoomId))
            {
                PlatformFacade.Games.RemoveGame(m_createdRoomId);
                m_createdRoomId = null;
            }
        }

        /// <summary>
        /// Reports the ranked rating for OnlineRanked and the casual rating for every other kind,
        /// including friend and LAN games.
        /// </summary>
        private static void SetPlayerInfo(FieldSide p_team)
        {
            GameFlowFacade.SetPlayerInfo(
                p_team,
                ProfileFacade.GetPlayerName(),
                LastMatchmakingType == MatchmakingType.OnlineRanked ? ProfileFacade.GetPlayerRankedRating() : ProfileFacade.GetPlayerCasualRating(),
                ProfileFacade.GetPlayerClubID(),
                ProfileFacade.GetPlayerLevel(),
                ProfileFacade.GetPlayerRanking());
        }

        /// <summary>
        /// Hosts a two-player room and waits for the guest. For online friend games it waits for a
        /// social login and a region, opens the social friends room and lists the game on the
        /// backend. The returned id goes into a '$id|player' room name, while other kinds use a
        /// random '@' name. It sets up the host side and renews the listing while waiting. Once two
        /// clients are in, it removes the listing and sets m_joinedRoom for the caller.
        /// </summary>
        private static IEnumerator CreateRoomRoutine(int p_id)
        {
            string roomName = null;

            m_createdRoomId = null;

            if (LastMatchmakingType == MatchmakingType.OnlineFriend)
            {
                while (!SocialManager.IsAuthenticated)
                {
                    yield return null;
                }

                while (string.IsNullOrEmpty(NetworkManager.CurrentRegion))
                {
                    yield return null;
                }

                SocialManager.Instance.CreateFriendsRoom();

                PlatformFacade.Games.AddGame(NetworkManager.CurrentRegion, SocialManager.LocalUser.id, ProfileFacade.GetPlayerName(true), SocialManager.LocalUser.userName,
                    delegate(AddGameResult result)
                    {
                        m_createdRoomId = result.result._id;
                        roomName = GetRoomName(result.result._id, result.result.playerId);                        
                    }
                );

                // Yields until the AddGame callback has filled roomName and m_createdRoomId.
                while (string.IsNullOrEmpty(roomName))
                {
                    yield return null;
                }
            }
            else
            {
                roomName = GetRandomRoomName();
            }

            Log("Creating room named {0}", roomName);
            Log("-- id: {0}", p_id);

            NetworkManager.CreateRoom(roomName, 2);

            StadiumModel stadium = ProfileFacade.GetRandomOwnedStadium();
            NetworkManager.StadiumWasSelected = true;
            GameFlowFacade.SetStadium(stadium, true);
            GameFlowFacade.SetLocalTeam(FieldSide.Left);
            GameFlowFacade.SetTeamControl(FieldSide.Right, TeamControl.RemotePlayer);
            SetPlayerInfo(FieldSide.Left);

            Log("Set stadium to " + stadium);
            Log("-- id: {0}", p_id);

            // Renewals come about 1 second after creation and then every RenewGamePeriod seconds,
            // that is at about 1, 11 and 21 seconds. Only online friend games have a backend
            // listing, so only they renew.
            float timeToRenew = 1f;
            while (NetworkManager.ClientsInRoom < 2)
            {
                yield return null;

                if (LastMatchmakingType == MatchmakingType.OnlineFriend)
                {
                    timeToRenew -= Time.unscaledDeltaTime;
                    if (timeToRenew < 0f)
                    {
                        PlatformFacade.Games.RenewGame(m_createdRoomId);
                        timeToRenew = RenewGamePeriod;
                    }
                }
            }

            Log("Second player is in.");
            Log("-- id: {0}", p_id);

            ClearCreatedGame();

            m_joinedRoom = true;
        }

        /// <summary>
        /// Makes one join attempt and waits while joining or connecting. Only on reaching InGame
        /// does it set m_joinedRoom and set up the guest side; any other end state leaves
        /// m_joinedRoom as the caller set it, so the caller retries.
        /// </summary>
        private static IEnumerator JoinRoomRoutine(string p_roomName, int p_id)
        {
            Log("Trying to join room " + p_roomName);
            Log("-- id: {0}", p_id);
            NetworkManager.JoinRoom(p_roomName);

            while (NetworkManager.ConnectionState == NetworkManager.ConnectionStates.JoiningGame || NetworkManager.ConnectionState == NetworkManager.ConnectionStates.Connecting)
            {
                yield return null;
            }
            Log("Join result: " + NetworkManager.ConnectionState);
            Log("-- id: {0}", p_id);

            if (NetworkManager.ConnectionState == NetworkManager.ConnectionStates.InGame)
            {
                m_joinedRoom = true;

                GameFlowFacade.SetLocalTeam(FieldSide.Right);
                GameFlowFacade.SetTeamControl(FieldSide.Left, TeamControl.RemotePlayer);
                MatchInfoHandler.RequestMatchData();
                SetPlayerInfo(FieldSide.Right);

                Log("Joined room {0}", p_roomName);
                Log("Requesting match data.");
                Log("-- id: {0}", p_id);
            }
        }

        /// <summary>
        /// Polls friend rooms until a room is chosen or hosting is requested. Each refresh waits
        /// for its backend reply, then sleeps UpdateFriendRoomsPeriod seconds; SpecificMatchRoutine
        /// also stops this routine once either condition holds.
        /// </summary>
        private static IEnumerator WaitForFriendRoomRoutine(int p_id)
        {
            while (!SocialManager.IsAuthenticated)
            {
                yield return null;
            }

            while (string.IsNullOrEmpty(m_roomToJoin) && !m_shouldCreateRoom)
            {
                UpdateFriendRooms();
                while (m_isUpdatingFriendRooms)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(UpdateFriendRoomsPeriod);
            }
        }

        /// <summary>
        /// For online friend games it polls friend rooms until the player picks one or chooses to
        /// host, then connects over the internet with m_regionToJoin. LAN friend games were already
        /// connected by Matchmake and skip that block. From the lobby it either joins the chosen
        /// room, retrying every 0.3 seconds until joined, or hosts through CreateRoomRoutine. It
        /// then sends formation and player info and sets MatchIsReady.
        /// </summary>
        private static IEnumerator SpecificMatchRoutine(int p_id)
        {
            if (LastMatchmakingType == MatchmakingType.OnlineFriend)
            {
                CoroutineProxy updateFriendRoomsRoutine = CoroutineTools.Invoke(WaitForFriendRoomRoutine(p_id));
                m_currentRoutines.Add(updateFriendRoomsRoutine);

                while (string.IsNullOrEmpty(m_roomToJoin) && !m_shouldCreateRoom)
                {
                    yield return null;
                }

                // The poller serves only this wait, so it is stopped and removed from the tracked
                // list here.
                updateFriendRoomsRoutine.StopCoroutine();
                m_currentRoutines.Remove(updateFriendRoomsRoutine);

                NetworkManager.Initialize(NetworkManager.ConnectionModes.Internet, p_region: m_regionToJoin);
            }

            while (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby)
            {
                yield return null;
            }

            // Also the wait that LAN friend games use, since they skip the block above.
            while (string.IsNullOrEmpty(m_roomToJoin) && !m_shouldCreateRoom)
            {
                yield return null;
            }

            if (!string.IsNullOrEmpty(m_roomToJoin))
            {
                m_joinedRoom = false;
                while (!m_joinedRoom)
                {
                    yield return InvokeCoroutine(JoinRoomRoutine(m_roomToJoin, p_id));

                    if (!m_joinedRoom)
                    {
                        yield return new WaitForSeconds(0.3f);
                    }
                }
            }
            else
            {
                yield return InvokeCoroutine(CreateRoomRoutine(p_id));
            }

            TeamFormation myTeamFormation = GameFlowFacade.GetMatchInfo().MyTeam.Formation;
            MatchInfoHandler.HandleTeamFormationUpdated(NetworkManager.LocalTeam, myTeamFormation);
            MatchInfoHandler.HandlePlayerInfoUpdated(NetworkManager.LocalTeam, GameFlowFacade.GetMatchInfo().GetPlayer(NetworkManager.LocalTeam));

            if (NetworkManager.LocalTeamWasSelected)
            {
                Signals.Network.OnLocalTeamSelected.Dispatch();
            }

            MatchIsReady = true;
        }

        /// <summary>
        /// Draws a random search window once per call, then scans open rooms every 0.1 seconds for
        /// a name with the '@' prefix; if several match, the last one in the list wins. A found
        /// room is joined, and if none appears within the window this client hosts one. The outer
        /// loop repeats until m_joinedRoom is set. Elapsed time counts intervals rather than real
        /// time, so slow frames stretch the window.
        /// </summary>
        private static IEnumerator CasualMatchRoutine(float p_findRoomTimeout, float p_findRoomVariation, int p_id)
        {
            float findRoomTimeout = UnityEngine.Random.Range(p_findRoomTimeout, p_findRoomTimeout + p_findRoomVariation);
            float findRoomInterval = 0.1f;

            while (NetworkManager.ConnectionState != NetworkManager.ConnectionStates.InLobby)
            {
                yield return null;
            }

            m_joinedRoom = false;
            while (!m_joinedRoom)
            {
                RoomInfo roomToJoin = null;

                float elapsedTime = 0f;
                while (elapsedTime < findRoomTimeout)
                {
                    m_openRooms.Clear();
                    // A false return skips the scan on this tick, but the tick still counts toward
                    // the window.
                    if (NetworkManager.GetOpenRooms(m_openRooms))
                    {
                        Log("Looking for rooms. Count:{0} elapsedTime:{1}", m_openRooms.Count, elapsedTime);
                        Log("-- id: {0}", p_id);
                        for (int i = 0; i < m_openRooms.Count; i++)
                        {
                            if (m_openRooms[i].Name.StartsWith(MatchMakingRoomPrefix))
                            {
                                roomToJoin = m_openRooms[i];
                            }
                        }

                        if (roomToJoin != null)
                        {
                            break;
                        }
                    }

                    elapsedTime += findRoomInterval;
                    yield return new WaitForSeconds(findRoomInterval);
                }

                if (roomToJoin == null)
                {
                    yield return InvokeCoroutine(CreateRoomRoutine(p_id));
                }
                else
                {
                    yield return InvokeCoroutine(JoinRoomRoutine(roomToJoin.Name, p_id));
                }
            }

            // Only the formation is sent from here; CreateRoomRoutine and JoinRoomRoutine have
            // already set this player's info locally.
            TeamFormation myTeamFormation = GameFlowFacade.GetMatchInfo().MyTeam.Formation;
            MatchInfoHandler.HandleTeamFormationUpdated(NetworkManager.LocalTeam, myTeamFormation);
            if (NetworkManager.LocalTeamWasSelected)
            {
                Signals.Network.OnLocalTeamSelected.Dispatch();
            }

            MatchIsReady = true;
        }
    }
}
