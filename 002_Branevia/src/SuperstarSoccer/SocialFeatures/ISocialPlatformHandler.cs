using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Branevia.SuperstarSoccer.SocialFeatures {
    /// <summary>
    /// A handler of the social features of game's supported platforms.
    /// </summary>
    public interface ISocialPlatformHandler {
        /// <summary>
        /// Initialize the social platform's communication process.
        /// </summary>
        void Initialize();

        /// <summary>
        /// Attempts to create a room for inviting friends.
        /// </summary>
        void CreateFriendsRoom();

        /// <summary>
        /// Attempts to join a room of friends, via a game invitation.
        /// </summary>
        void JoinFriendsRoom();

        /// <summary>
        /// Update the list of friends with their current information.
        /// </summary>
        /// <param name="p_friends">Array of previously known friends.</param>
        /// <param name="p_callback">Called when the list of fiends has been updated, passing the data over.</param>
        void RefreshFriends(IUserProfile[] p_friends, Action<IUserProfile[]> p_callback);
    }
}
