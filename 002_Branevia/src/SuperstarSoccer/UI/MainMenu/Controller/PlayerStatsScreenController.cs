/*
 * Gathers the player's profile statistics into one view-data object and hands it to the stats view
 * each time the screen spawns. Level and XP come from a single call with out parameters. Favourite
 * captain and stadium fall back to None and zero counts when the profile has none. The remaining
 * counters come from the miscellaneous stats record.
 */
namespace Branevia.SuperstarSoccer.UI.MainMenu.Controller
{
	using AttachableItems;
	using Balance.Character;
	using Model;
	using Profile;
	using Profile.Model;
	using Screen;
	using UnityEngine;
	using View;
	using Match;

	public class PlayerStatsScreenController : Common.Controller.BaseScreenController
	{
		public PlayerStatsScreenView StatsView;

		protected override void OnScreenSpawned(BaseScreenData p_data)
		{
			base.OnScreenSpawned(p_data);

			int currentLevelXP, nextLevelXP;
			// Returns the level and fills in the XP values for the current and next level through
			// the out parameters.
			int playerLevel = ProfileFacade.GetPlayerLevel(out currentLevelXP, out nextLevelXP);
			SuperstarSoccerProfile.CaptainStats favoriteCaptain = ProfileFacade.GetFavoriteCaptainStats();
			SuperstarSoccerProfile.StadiumStats favoriteStadium = ProfileFacade.GetFavoriteStadiumStats();
			// misc is read below without a null check, so GetMiscStats must return a record.
			SuperstarSoccerProfile.MiscelaneousStats misc = ProfileFacade.GetMiscStats();

			PlayerStatsViewData data = new PlayerStatsViewData
			{
				PlayerName = ProfileFacade.GetPlayerName(true),
				PlayerLevel = playerLevel,
				CurrentXP = currentLevelXP,
				NextLevelXP = nextLevelXP,
				PlayerClub = (EPlayerClub) ProfileFacade.GetPlayerClubID(),
				
				TotalVictories = ProfileFacade.GetTotalNumberOfVictories(),
				GoldTrophies = ProfileFacade.GetTotalNumberOfChampionshipsFinished(),
				NumberOfCaptains = CharacterEnums.AllCaptains.Count,
				
				TotalGoals = ProfileFacade.GetTotalNumberOfGoals(),
				FavoriteCaptain = favoriteCaptain == null ? CharacterModel.None : favoriteCaptain.Captain,
				FavoriteCaptainVictories = favoriteCaptain == null ? 0 : favoriteCaptain.Victories,
				FavoriteCaptainGoals = favoriteCaptain == null ? 0 : favoriteCaptain.Goals,
				FavoriteStadium = favoriteStadium == null ? StadiumModel.None : favoriteStadium.Stadium,
				FavoriteStadiumGames = favoriteStadium == null ? 0 : favoriteStadium.Victories,
				OvertimeGoals = misc.OvertimeGoals,
				StarBallGoals = misc.StarBallGoals,
				
				ItemsObtained = ProfileFacade.GetNumberOfOwnedPermanentItems(),
				TotalItems = AttachableItemData.GetPermanentItemCount(),
				StarBallActivations = misc.StarBallActivations,
				LifetimeGold = misc.LifetimeGold,
				SpecialMoveActivations = misc.SpecialMoveActivations,
				ShotsOnGoal = misc.ShotsOnGoal,
			};

			StatsView.ShowStats(data);
		}
	}
}
