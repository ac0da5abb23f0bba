/*
 * Fills the profile statistics screen from one PlayerStatsViewData. It sets the labels and the
 * level slider, and hides the club icon and name when there is no club. It shows the favorite
 * captain's portrait and the favorite stadium by turning on only the child object whose name
 * matches. The child objects under PortraitBase and StadiumBase must be named after the captain
 * keys and stadium enum names for anything to show.
 */
using System;
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile.View;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.View
{
	public class PlayerStatsScreenView : MonoBehaviour
	{
		[Header("Player Info")]
		public Text PlayerNameLabel;
		public Text PlayerLevelLabel;
		public Text CurrentXPLabel;

		public Text NextLevelXPLabel;
		public Slider LevelSlider;

		public Image PlayerClubIcon;
		public Text PlayerClubLabel;
		
		[Header("Center Info")]
		public Text VictoriesLabel;

		public Text GoldTrophiesLabel;
		public Text TotalTrophiesLabel;
		public Text TotalGoalsLabel;

		[Space(10)]
		public Transform PortraitBase;
		public ColorFromMenuPalette PortraitColor;

		public Text FavoriteCaptainNameLabel;
		public Text FavoriteCaptainVictoriesLabel;
		public Text FavoriteCaptainGoalsLabel;

		[Space(10)]
		public Transform StadiumBase;
		public Text FavoriteStadiumNameLabel;
		public Text FavoriteStadiumPlayCountLabel;

		[Header("Bottom Info")]
		public Text OvertimeGoalsLabel;

		public Text StarballGoalsLabel;
		public Text ItemsObtainedLabel;
		public Text TotalItemsLabel;

		public Text StarBallActivationsLabel;
		public Text LifetimeGoldLabel;
		public Text SpecialMoveActivationsLabel;
		public Text ShotsOnGoalLabel;

		/// <summary>
		/// Only writes to the UI. Its text comes from LocalizationFacade, and the club sprite also
		/// depends on ProfilePlatformSync's champion club.
		/// </summary>
		public void ShowStats(PlayerStatsViewData p_data)
		{
			PlayerNameLabel.text = p_data.PlayerName;
			PlayerLevelLabel.text = p_data.PlayerLevel.ToString();
			CurrentXPLabel.text = p_data.CurrentXP.ToString();
			// The "/" prefix lets this label sit after CurrentXPLabel as a "current/next" pair.
			// TotalTrophiesLabel and TotalItemsLabel use the same pattern.
			NextLevelXPLabel.text = "/" + p_data.NextLevelXP.ToString();
			// Fill fraction for the slider. A next-level target of zero or less gives 0 rather
			// than a division by zero; e.g. 150 XP of 300 gives 0.5.
			float levelPercent = p_data.NextLevelXP <= 0 ? 0 : (float)p_data.CurrentXP / p_data.NextLevelXP;
			LevelSlider.value = levelPercent;
			// A negative club value means no club, so the icon and label are hidden and the block
			// below is skipped.
			PlayerClubIcon.gameObject.SetActive((int)p_data.PlayerClub >= 0);
			PlayerClubLabel.gameObject.SetActive((int)p_data.PlayerClub >= 0);
			if ((int)p_data.PlayerClub >= 0)
			{
				// The mini sprite gets the champion variant only when the player's club is the
				// current champion club.
				PlayerClubIcon.sprite = MainMenuSprites.GetClubSprite(p_data.PlayerClub, pMini: true, pChampion: ProfilePlatformSync.GetCurrentChampionClub() == (int)p_data.PlayerClub);
				PlayerClubLabel.text = LocalizationFacade.GetClubName((int)p_data.PlayerClub);
			}

			VictoriesLabel.text = p_data.TotalVictories.ToString();
			GoldTrophiesLabel.text = p_data.GoldTrophies.ToString();
			TotalTrophiesLabel.text = "/" + p_data.NumberOfCaptains.ToString();
			TotalGoalsLabel.text = p_data.TotalGoals.ToString();

			SetupFavoriteCaptain(p_data.FavoriteCaptain);
			FavoriteCaptainNameLabel.text = LocalizationFacade.GetCharacterName(p_data.FavoriteCaptain);
			FavoriteCaptainVictoriesLabel.text = p_data.FavoriteCaptainVictories.ToString();
			FavoriteCaptainGoalsLabel.text = p_data.FavoriteCaptainGoals.ToString();

			SetupFavoriteStadium(p_data.FavoriteStadium);
			FavoriteStadiumNameLabel.text = LocalizationFacade.GetStadiumName(p_data.FavoriteStadium);
			FavoriteStadiumPlayCountLabel.text = p_data.FavoriteStadiumGames.ToString();

			OvertimeGoalsLabel.text = p_data.OvertimeGoals.ToString();
			StarballGoalsLabel.text = p_data.StarBallGoals.ToString();
			ItemsObtainedLabel.text = p_data.ItemsObtained.ToString();
			TotalItemsLabel.text = "/" + p_data.TotalItems.ToString();

			StarBallActivationsLabel.text = p_data.StarBallActivations.ToString();
			LifetimeGoldLabel.text = p_data.LifetimeGold.ToString();
			SpecialMoveActivationsLabel.text = p_data.SpecialMoveActivations.ToString();
			ShotsOnGoalLabel.text = p_data.ShotsOnGoal.ToString();
		}

		/// <summary>
		/// Shows the captain portrait whose child name matches the captain key, ignoring case, and
		/// turns off every other child. With CharacterModel.None it looks for a child named "None".
		/// If no child matches, every portrait is hidden.
		/// </summary>
		private void SetupFavoriteCaptain(CharacterModel p_captain)
		{
			PortraitColor.Captain = p_captain;
			string captainName = p_captain == CharacterModel.None ? "None" : CharacterEnums.GetCaptainKey(p_captain);
			int count = PortraitBase.childCount;
			for (int i = 0; i < count; i++)
			{
				Transform child = PortraitBase.GetChild(i);
				bool match = string.Equals(captainName, child.name, StringComparison.OrdinalIgnoreCase);
				child.gameObject.SetActive(match);
			}
		}

		/// <summary>
		/// Does the same for stadiums, matching child names against the enum's ToString() text, so
		/// renaming an enum value breaks the match.
		/// </summary>
		private void SetupFavoriteStadium(StadiumModel p_stadium)
		{
			string stadiumName = p_stadium.ToString();
			int count = StadiumBase.childCount;
			for (int i = 0; i < count; i++)
			{
				Transform child = StadiumBase.GetChild(i);
				bool match = string.Equals(stadiumName, child.name, StringComparison.OrdinalIgnoreCase);
				child.gameObject.SetActive(match);
			}
		}
	}
}
