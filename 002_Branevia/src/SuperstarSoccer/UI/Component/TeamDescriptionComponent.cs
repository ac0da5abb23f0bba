/*
 * Fills one side's pre-match team panel (captain, team, level, rank and club, plus three minion
 * models and portraits) for whichever side `Team` names. `InitializeModels` reads formations only
 * from `MatchController`. `InitializeDescriptions` reads control, captain and formation from the
 * GameFlow `MatchInfo` in the normal flow and from `MatchController` otherwise. It then fills
 * display values from the profile, the remote player record or generic names, depending on who
 * controls the side. `ClearAllModels` empties the model containers again.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Profile;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.MainMenu.Component;
using UnityEngine;
using UnityEngine.UI;
using MatchInfo = Branevia.SuperstarSoccer.GameFlow.Model.MatchInfo;

namespace Branevia.SuperstarSoccer.UI.Component
{
	public class TeamDescriptionComponent : MonoBehaviour
	{
		/// <summary>
		/// Selects which side's data this panel shows; every left/right choice below keys off this
		/// field.
		/// </summary>
		public FieldSide Team = FieldSide.Left;


		public Text CaptainName;
		public GameObject CaptainLevelContainer;
		public Text CaptainLevelLabel;

		public GameObject HumanPlayerInfoRoot;
		public GameObject AIPlayerInfoRoot;
		public GameObject BlueRibbonBackground;
		public GameObject RedRibbonBackground;

		public Text TeamName;
		public Text TeamLevel;
		public Text TeamRank;
		public Image ClubSprite;

		/// <summary>
		/// At least three containers are needed, since `LoadMinionModels` indexes 0 to 2 directly.
		/// </summary>
		public System.Collections.Generic.List<CharacterContainerComponent> MinionContainers = new System.Collections.Generic.List<CharacterContainerComponent>();
		/// <summary>
		/// At least three portraits are needed, indexed 0 to 2 in `LoadMinionModels`.
		/// </summary>
		public System.Collections.Generic.List<MinionPortrait> MinionPortraits = new System.Collections.Generic.List<MinionPortrait>();

		// ReSharper disable FunctionComplexityOverflow
		private void LoadMinionModels(TeamFormation p_formation, System.Collections.Generic.List<CharacterContainerComponent> p_containers, System.Collections.Generic.List<MinionPortrait> p_minions, bool p_secondary, string p_animationTrigger)
		{
			// Each of the three child positions maps to a fixed container and portrait index. The
			// formation's captain is passed alongside each minion, so fewer than three entries
			// throws an out-of-range exception.
			p_containers[0].InstantiateCharacter(p_formation.GetCharacter(TeamPosition.Child1), p_formation.Captain, p_secondary, p_formation.GetMinionName(TeamPosition.Child1), true, true, true, true, null);
			p_containers[1].InstantiateCharacter(p_formation.GetCharacter(TeamPosition.Child2), p_formation.Captain, p_secondary, p_formation.GetMinionName(TeamPosition.Child2), true, true, true, true, null);
			p_containers[2].InstantiateCharacter(p_formation.GetCharacter(TeamPosition.Child3), p_formation.Captain, p_secondary, p_formation.GetMinionName(TeamPosition.Child3), true, true, true, true, null);

			p_minions[0].SetData(p_formation.GetCharacter(TeamPosition.Child1), p_formation.GetMinionName(TeamPosition.Child1));
			p_minions[1].SetData(p_formation.GetCharacter(TeamPosition.Child2), p_formation.GetMinionName(TeamPosition.Child2));
			p_minions[2].SetData(p_formation.GetCharacter(TeamPosition.Child3), p_formation.GetMinionName(TeamPosition.Child3));

			// The trigger goes to every container, including any beyond the first three, which
			// received no character above.
			for (int i = 0; i < p_containers.Count; i++)
			{
				p_containers[i].SetAnimatorTrigger(p_animationTrigger);
			}
		}

		private void UnloadModels(System.Collections.Generic.List<CharacterContainerComponent> p_containers)
		{
			for (int i = 0; i < p_containers.Count; i++)
			{
				p_containers[i].ClearCharacter();
			}
		}

		/// <summary>
		/// Initializes the captain and minion models on screen, based on the MatchController's TeamFormations.
		/// DO NOT CALL THIS METHOD IF YOU USE THE MATCH INFO (Normal Flow, GameFlowFacade.IsNormalFlow == true)
		/// </summary>
		public void InitializeModels(string p_animationTrigger)
		{
			TeamFormation leftFormation = MatchController.LeftTeamFormation;
			TeamFormation rightFormation = MatchController.RightTeamFormation;

			TeamFormation formation = (Team == FieldSide.Left) ? leftFormation : rightFormation;
			// The secondary flag is true only for the right panel when both sides field the same
			// captain. For example, with the same captain on both sides, the left panel passes
			// false and the right passes true. With different captains, both pass false.
			bool isMirrorCaptain = leftFormation.Captain == rightFormation.Captain;

			LoadMinionModels(formation, MinionContainers, MinionPortraits, ((Team == FieldSide.Left) ? false : isMirrorCaptain), p_animationTrigger);
		}

		/// <summary>
		/// Initializes the textual descriptions of Captain and Team, according to informations retrieved either from the MatchController state (for Campaign), or from the GameFlow's MatchInfo object.
		/// </summary>
		public void InitializeDescriptions()
		{
			TeamControl leftTeamControl, rightTeamControl;
			CharacterModel leftCaptain, rightCaptain;
			TeamFormation leftFormation, rightFormation;

			// The match info is fetched in both branches because the `RemotePlayer` case below
			// reads the player record from it even in the non-normal path.
			MatchInfo match = GameFlowFacade.GetMatchInfo();
			if (GameFlowFacade.IsNormalFlow)
			{
				//If we are using the GameFlow, get the informations from the MatchInfo
				leftTeamControl = match.LeftTeam.Control;
				rightTeamControl = match.RightTeam.Control;

				leftCaptain = match.LeftTeam.Captain;
				rightCaptain = match.RightTeam.Captain;

				leftFormation = match.LeftTeam.Formation;
				rightFormation = match.RightTeam.Formation;
			}
			else
			{
				//If we are in a debug scenario, get the informations from the MatchController
				leftTeamControl = MatchController.LeftTeamControl;
				rightTeamControl = MatchController.RightTeamControl;

				leftCaptain = MatchController.LeftSideCaptain;
				rightCaptain = MatchController.RightSideCaptain;

				leftFormation = MatchController.LeftTeamFormation;
				rightFormation = MatchController.RightTeamFormation;
			}

			//**************************************
			//Variables to be displayed on our screen
			string playerTeamName = LocalizationFacade.GetGenericPlayerName();
			// -1 means "not shown". Each value below is displayed only when it is 0 or more, so
			// whatever stays -1 hides its widget.
			int playerTeamLevel = -1;
			int captainLevel = -1;
			int playerClub = -1;
			int playerRank = -1;
			bool isChampion = false;
			//**************************************
			TeamControl teamControl = (Team == FieldSide.Left) ? leftTeamControl : rightTeamControl;
			TeamControl otherTeamControl = (Team == FieldSide.Left) ? rightTeamControl : leftTeamControl;
			CharacterModel captain = (Team == FieldSide.Left) ? leftCaptain : rightCaptain;
			TeamFormation formation = (Team == FieldSide.Left) ? leftFormation : rightFormation;

			// In local multiplayer this switch is skipped, so the name stays the generic player
			// name. Level, captain level, club and rank stay -1 and are hidden, or, for the team
			// level, left unchanged.
			if (!GameFlowFacade.IsLocalMultiplayer)
			{
				switch (teamControl)
				{
					case TeamControl.LocalPlayer:
						// Captain level, club, champion state and rank come only with an online
						// account. Without one, only the player level is filled.
						if (ProfileFacade.HasOnlineAccount())
						{
							playerTeamName = ProfileFacade.GetPlayerName(true);
							captainLevel = ProfileFacade.GetCaptainLevel(captain);
							playerClub = ProfileFacade.GetPlayerClubID();
							isChampion = ProfileFacade.IsCurrentClubChampion();
							playerRank = ProfileFacade.GetPlayerRanking();
						}
						playerTeamLevel = ProfileFacade.GetPlayerLevel();
						break;
					case TeamControl.RemotePlayer:
						MatchInfo.Player player = match.GetPlayer(Team);
						playerTeamName = LocalizationFacade.GetLocalizedPlayerName(player.Name);
						playerTeamLevel = player.PlayerLevel;
						captainLevel = formation.CaptainLevel;
						playerClub = player.Club;
						playerRank = player.PlayerRank;
						// The remote side counts as champion when its club equals the current
						// champion club.
						isChampion = Profile.View.ProfilePlatformSync.GetCurrentChampionClub() == playerClub;
						break;
					case TeamControl.AI:
					default:
						playerTeamName = LocalizationFacade.GetGenericAdversaryName();
						playerTeamLevel = -1;
						break;
				}
			}

			//If we're not playing ranked, remove player's rank
			if (GameFlowFacade.LastFlowType != MainMenu.Screen.EFlowType.OnlineRanked)
			{
				playerRank = -1;
			}

			// Only these three control values toggle the roots. Both human cases share the human
			// info root.
			switch (teamControl)
			{
				case TeamControl.LocalPlayer:
				case TeamControl.RemotePlayer:
					HumanPlayerInfoRoot.SetActive(true);
					AIPlayerInfoRoot.SetActive(false);
					break;
				case TeamControl.AI:
					HumanPlayerInfoRoot.SetActive(false);
					AIPlayerInfoRoot.SetActive(true);
					break;
			}

			// Blue means this side is the local player, unless both sides are local and this is
			// the right side. Example: local versus AI gives the local side blue and the AI side
			// red. Two local players give left blue and right red.
			bool showRedTeamInformation = (teamControl != TeamControl.LocalPlayer || (otherTeamControl == TeamControl.LocalPlayer && Team == FieldSide.Right));
			if (!showRedTeamInformation)
			{
				BlueRibbonBackground.SetActive(true);
				RedRibbonBackground.SetActive(false);
			}
			else
			{
				BlueRibbonBackground.SetActive(false);
				RedRibbonBackground.SetActive(true);
			}

			TeamName.text = playerTeamName.ToUpperInvariant();
			// A negative level leaves `TeamLevel` with its previous text rather than clearing it.
			if (playerTeamLevel >= 0)
			{
				TeamLevel.text = playerTeamLevel.ToString();
			}

			CaptainName.text = LocalizationFacade.GetCharacterName(captain).ToUpperInvariant();
			if (captainLevel >= 0)
			{
				CaptainLevelContainer.SetActive(true);
				CaptainLevelLabel.text = captainLevel.ToString();
			}
			else
			{
				CaptainLevelContainer.SetActive(false);
			}

			//Hide rank if we are not playing a Ranked Match
			if (playerRank >= 0)
			{
				TeamRank.gameObject.SetActive(true);
				TeamRank.text = playerRank.ToString();
			}
			else
			{
				TeamRank.gameObject.SetActive(false);
			}

			//Hide club if we are not playing an Online Match
			if (playerClub >= 0)
			{
				ClubSprite.gameObject.SetActive(true);
				// The club id is cast straight to `EPlayerClub`. The champion flag picks the
				// sprite variant.
				ClubSprite.sprite = MainMenuSprites.GetClubSprite((EPlayerClub) playerClub, true, isChampion);
			}
			else
			{
				ClubSprite.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Only the minion containers are cleared. Portraits keep their last data.
		/// </summary>
		public void ClearAllModels()
		{
			UnloadModels(MinionContainers);
		}
	}
}
