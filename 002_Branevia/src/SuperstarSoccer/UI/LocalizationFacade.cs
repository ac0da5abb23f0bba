/*
 * Turns game values into localized text. Each method builds a lookup key from a fixed prefix plus
 * an enum name, id or number, and passes it to TextLocalization.Get. Where the localized text is a
 * format string, the remaining values are inserted with string.Format. Some methods compose
 * others; for example, a team name formats the captain's localized name into another string.
 * Duration texts share one static StringBuilder that is cleared on each call and copied out with
 * ToString before returning.
 */
using System;
using System.Text;

using UnityEngine;

using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Gameplay.FieryBall;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using Branevia.SuperstarSoccer.Gameplay.Championship.Model;
using Branevia.SuperstarSoccer.AttachableItems;
using Branevia.SuperstarSoccer.Gameplay.PowerUps;

namespace Branevia.SuperstarSoccer.UI
{
    public static class LocalizationFacade
    {
        /// <summary>
        /// Used only by BuildTimeString; its contents last only until the next call.
        /// </summary>
        static StringBuilder m_builder = new StringBuilder();

        #region Character Name and Role

        public static string GetCharacterName(CharacterModel p_character)
        {
            // Each key is the prefix followed by the enum name in invariant lower case, so
            // renaming an enum member changes the key it looks up.
            return TextLocalization.Get("character_name_" + p_character.ToString().ToLowerInvariant());
        }

        public static string GetCharacterDribbleName(CharacterModel p_character)
        {
            return TextLocalization.Get("dribble_name_" + p_character.ToString().ToLowerInvariant());
        }

        public static string GetCharacterSpecialName(CharacterModel p_character)
        {
            return TextLocalization.Get("special_name_" + p_character.ToString().ToLowerInvariant());
        }

        public static string GetRoleName(CharacterRole p_role)
        {
            return TextLocalization.Get("role_name_" + p_role.ToString().ToLowerInvariant());
        }

        #endregion

        #region Match Character's Position

        public static string GetMinionFieldPosition(TeamPosition p_childPosition)
        {
            return TextLocalization.Get("fieldposition_" + p_childPosition.ToString().ToLowerInvariant());
        }

        #endregion

        #region Character's  Minion Name

        public static string GetMinionName(string p_minionKey)
        {
            // Minion keys are strings that are only lowercased, so the caller's key must match the
            // table apart from case.
            return TextLocalization.Get("minion_name_" + p_minionKey.ToLowerInvariant());
        }

        public static string GetMinionNameWithAge(string p_minionKey)
        {
            return GetMinionName(p_minionKey);
        }

        public static string GetMinionDescription(string p_minionKey)
        {
            return TextLocalization.Get("minion_description_" + p_minionKey.ToLowerInvariant());
        }

        #endregion

        #region Character's Actor Name

        public static string GetCharacterName(CharacterActor p_character)
        {
            // Captains are looked up by their model; every other character by its minion name key.
            if (CharacterEnums.IsCaptain(p_character.Model))
                return GetCharacterName(p_character.Model);
            else
                return GetMinionName(p_character.MinionNameKey);
        }

        #endregion

        #region Stadium

        public static string GetStadiumName(StadiumModel p_stadium)
        {
            return TextLocalization.Get("stadium_title_" + p_stadium.ToString().ToLowerInvariant());
        }

        public static string GetStadiumDescription(StadiumModel p_stadium)
        {
            return TextLocalization.Get("stadium_desc_" + p_stadium.ToString().ToLowerInvariant());
        }

        #endregion

        #region Star Ball Event Notification

        public static string GetStarBallNotificationText(StarBallEventType p_eventType, int pLine)
        {
            return TextLocalization.Get("star_ball_notification_" + p_eventType.ToString().ToLowerInvariant() + "_line" + pLine);
        }

        #endregion

        #region General

        public static string GetGenericButtonName(GenericType p_type)
        {
            return TextLocalization.Get("button_" + p_type.ToString().ToLowerInvariant());
        }

        public static string GetGenericPlayerName()
        {
            // Fixed keys with no arguments, for the generic human player name and the generic CPU
            // name.
            return TextLocalization.Get("player_name_generic");
        }

        public static string GetGenericAdversaryName()
        {
            return TextLocalization.Get("player_name_generic_cpu");
        }

        public static string GetGenericTeamName(CharacterModel p_captain)
        {
            // The localized format receives the captain's localized name as its first argument.
            return string.Format(TextLocalization.Get("player_team_generic_cpu"), GetCharacterName(p_captain));
        }

        public static string GetPlayerLevelText(int p_level)
        {
            return string.Format(TextLocalization.Get("player_level"), p_level);
        }

        #endregion

        #region Championship

        public static string GetChampionshipRoundName(ChampionshipStage p_stage, bool p_isThirdPlace = false)
        {
            // The third-place flag overrides the stage, whose value is then not used.
            if (p_isThirdPlace)
                return TextLocalization.Get("championship_3rd_place_match");
            else
                return TextLocalization.Get("championship_rounds_" + p_stage.ToString().ToLowerInvariant());
        }

        public static string GetChampionshipRoundNumberText(int p_round)
        {
            // The format gets the round as its first argument and a fixed 4 as its second.
            return (string.Format(TextLocalization.Get("championship_rounds_name"), p_round, 4));
        }

        public static string GetChampionshipVictoryText(int p_position)
        {
            // The position is appended as a number, so 1 gives "championship_victory_position_1".
            return TextLocalization.Get("championship_victory_position_" + p_position);
        }

        public static string GetChampionshipTrophyText(CharacterModel p_captain, int p_trophyLevel)
        {
            // The captain-specific format string receives the localized trophy-level text as its
            // only argument.
            return (string.Format(TextLocalization.Get("championship_trophy_" + CharacterEnums.GetCaptainKey(p_captain)),
                                                       TextLocalization.Get("championship_trophylevel_" + p_trophyLevel.ToString())));
        }

        public static string GetChampionshipNumberOfGoalsText(int p_numberOfGoals)
        {
            return (string.Format(TextLocalization.Get("championship_number_goals"),
                                                       p_numberOfGoals));
        }

        #endregion

        #region ClubMatch

        public static string GetClubName(int p_clubId)
        {
            // Club ids are appended as decimal numbers, so 7 gives "clubs_name_7".
            return TextLocalization.Get("clubs_name_" + p_clubId);
        }

        public static string GetClubSeasonText(int p_season)
        {
            // The season number is inserted into the localized season format.
            return (string.Format(TextLocalization.Get("clubs_season"), p_season));
        }

        #endregion

        #region Item

        public static string GetItemName(string p_itemId)
        {
            // Item ids are only lowercased, as minion keys are.
            return TextLocalization.Get("item_name_" + p_itemId.ToLowerInvariant());
        }

        public static string GetAttachableItemCategoryHeaderText(AttachableItemCategory p_category)
        {
            // The header and the no-item message both use the category's lowercased enum name,
            // under different prefixes.
            return TextLocalization.Get("item_header_" + p_category.ToString().ToLowerInvariant());
        }

        public static string GetNoItemEquippedMessage(AttachableItemCategory p_category)
        {
            return TextLocalization.Get("no_item_equipped_" + p_category.ToString().ToLowerInvariant());
        }

        /// <summary>
        /// Three overloads choose the requirement message by argument type: a captain, a
        /// prerequisite item or a player level.
        /// </summary>
        public static string GetUnlockRequirementMessage(CharacterModel p_requiredCaptain)
        {
            return string.Format(TextLocalization.Get("item_unlock_cup_requirement"), GetCharacterName(p_requiredCaptain));
        }

        public static string GetUnlockRequirementMessage(string p_itemId)
        {
            return string.Format(TextLocalization.Get("item_unlock_item_prerequisite"), GetItemName(p_itemId));
        }

        public static string GetUnlockRequirementMessage(int p_playerLevel)
        {
            return string.Format(TextLocalization.Get("item_unlock_level_prerequisite"), p_playerLevel);
        }

        #endregion

        #region Canned Chat

        public static string GetCannedChatMessage(int pMessageId, int pClubId, bool pIsChampion)
        {
            // Message 3 is club-specific: club 12 gives "canned_chat_message_club_12", or
            // "canned_chat_message_champion_club_12" for a champion. Any other id is appended
            // directly, as in "canned_chat_message_1".
            string key = "canned_chat_message_";
            if (pMessageId == 3)
            {
                if (pIsChampion)
                    key += "champion_";

                key = key + "club_" + pClubId;
            }
            else
            {
                key += pMessageId;
            }

            return TextLocalization.Get(key);
        }

        #endregion

        #region Power Ups

        public static string GetPowerUpEventText(PowerUp.PowerUpTypes pPowerUpType)
        {
            return TextLocalization.Get("powerup_event_" + pPowerUpType.ToString().ToLower());
        }

        #endregion

        #region Cash Rent

        /// <summary>
        /// Build a time string like "X hours Y minutes" from a <see cref="TimeSpan"/> composed only by hours and minutes.
        /// ("hours" and "minutes" plurals are expected as formatting tags)
        /// </summary>
        /// <param name="p_time">The TimeSpan.</param>
        public static string GetRentDurationText(TimeSpan p_time)
        {
            // The duration string is inserted into the localized rent format as its only argument.
            string timeString = BuildTimeString(p_time);

            return string.Format(TextLocalization.Get("item_duration_rent"), timeString);
        }

        /// <summary>
        /// Build a time string like "X hours Y minutes" from a <see cref="TimeSpan"/> composed only by hours and minutes.
        /// ("hours" and "minutes" plurals are expected as formatting tags)
        /// </summary>
        /// <param name="p_time">The TimeSpan.</param>
        public static string GetRentRemainingText(TimeSpan p_time, bool p_short)
        {
            string timeString = BuildTimeString(p_time);

            // The short form returns the bare duration, without the surrounding remaining-time
            // text.
            return p_short ? timeString : string.Format(TextLocalization.Get("item_duration_remaining"), timeString);
        }

        static string BuildTimeString(TimeSpan p_time)
        {
            // Empty out the build string
            m_builder.Length = 0;


            // From one hour up, whole hours come from TotalHours, so days are folded in: 1 day 2 h
            // 30 min gives 26 hours and 30 minutes. Minutes are added only when non-zero, and
            // seconds are always dropped.
            if (p_time.TotalHours >= 1)
            {
                m_builder.AppendFormat(TextLocalization.Get("item_duration_hours"), Mathf.FloorToInt((float)p_time.TotalHours));
                // Formatted parts are appended with no separator, so any spacing must come from
                // the localized formats.
                if (p_time.Minutes > 0)
                    m_builder.AppendFormat(TextLocalization.Get("item_duration_minutes"), p_time.Minutes);
            }
            else
            {
                // Under one hour only minutes are written, so 45 seconds gives the minutes text
                // for 0.
                m_builder.AppendFormat(TextLocalization.Get("item_duration_minutes"), p_time.Minutes);
            }


            return m_builder.ToString();
        }

        #endregion

        #region EndMatch Labels

        public static string GetWinnerTeamText(CharacterModel pWinner)
        {
            return string.Format(TextLocalization.Get("end_match_wins"), GetCharacterName(pWinner));
        }

        public static string GetPrizeLabel(MatchStats.MatchStatType pPrizeType)
        {
            // The enum name is used with its case unchanged, unlike the other keys here.
            return TextLocalization.Get("end_match_prize_" + pPrizeType);
        }

        #endregion

        #region Tutorial Grizzly Messages

		public static string GetTutorialGrizzlyMessage(string pId)
		{
			// Tutorial ids are appended unchanged, with no lowercasing.
			return TextLocalization.Get("tutorial_grizzly_message_" + pId);
		}

		public static string GetTrainingTitle(string pId)
		{
			return TextLocalization.Get("tutorial_title_" + pId);
		}

		public static string GetTrainingDescription(string pId)
		{
			return TextLocalization.Get("tutorial_description_" + pId);
		}

		public static string GetTutorialCountdown(int pIndex, int pTotal)
		{
			return string.Format(TextLocalization.Get("tutorial_countdown"), pIndex, pTotal);
		}

        #endregion

		#region Notification

		public static string GetClubMatchVictoryNotification(int pClubId)
		{
			// The club's localized name fills the victory notification format.
			return string.Format(TextLocalization.Get("notification_club_match_victory"), GetClubName(pClubId));
		}

		#endregion

        #region GameCenter

        public static string GetLocalizedPlayerName(string p_playerName, int p_index)
        {
			// Only three ordinals exist, so an index of 3 or more throws IndexOutOfRangeException.
			string[] ordinalNames = { "first", "second", "third" };
			return TextLocalization.Get("player_name_" + ordinalNames[p_index] + "_" + p_playerName.ToLowerInvariant());
        }

        public static string GetLocalizedPlayerName(string p_playerName)
        {
            // Each space-separated word is localized by its position, and the results are rejoined
            // with single spaces. Two words look up "player_name_first_<word1>" and
            // "player_name_second_<word2>". A name of more than three words throws.
            string[] names = p_playerName.Split(' ');
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < names.Length; ++i)
            {
                if (i > 0)
                    sb.Append(' ');

                sb.Append(GetLocalizedPlayerName(names[i], i));
            }
            return sb.ToString();
        }

        #endregion
    }
}
