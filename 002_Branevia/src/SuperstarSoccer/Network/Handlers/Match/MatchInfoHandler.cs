/*
 * Keeps the match setup in sync between this client and remote clients. Local changes to the team
 * formation, player info, stadium and team selection become pooled network events, and matching
 * events from others are applied through GameFlowFacade. Formation changes are not sent at once:
 * the latest one is stored in a static field and sent by Update on a later frame, so several
 * changes within one frame go out as a single event. Events from this client itself are ignored,
 * and a request event makes this client resend its whole current state. Listeners are attached in
 * OnEnable and detached in OnDisable.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.GameFlow;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.GameFlow.Model;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network.Events;
using Branevia.SuperstarSoccer.Network.Util;
using Branevia.SuperstarSoccer.Signals;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Network.Handlers.Match
{
	internal class MatchInfoHandler : BaseEventHandler
	{
		/// <summary>
		/// The local formation waiting to be sent, or null when nothing is pending.
		/// HandleTeamFormationUpdated sets it and Update clears it after sending, so a later change
		/// in the same frame replaces an earlier one.
		/// </summary>
		private static TeamFormation m_formationToSend = null;

		private void OnEnable()
		{
			GameFlowFacade.OnTeamFormationUpdated.AddListener(new Action<FieldSide, TeamFormation>(HandleTeamFormationUpdated));
			GameFlowFacade.OnStadiumUpdated.AddListener(new Action<StadiumModel, bool>(HandleStadiumUpdated));
			GameFlowFacade.OnPlayerInfoUpdated.AddListener(new Action<FieldSide, MatchInfo.Player>(HandlePlayerInfoUpdated));
			Signals.Network.OnLocalTeamSelected.AddListener(new Action(HandleLocalTeamSelected));
		}

		private void OnDisable()
		{
			GameFlowFacade.OnTeamFormationUpdated.RemoveListener(new Action<FieldSide, TeamFormation>(HandleTeamFormationUpdated));
			GameFlowFacade.OnStadiumUpdated.RemoveListener(new Action<StadiumModel, bool>(HandleStadiumUpdated));
			GameFlowFacade.OnPlayerInfoUpdated.RemoveListener(new Action<FieldSide, MatchInfo.Player>(HandlePlayerInfoUpdated));
			Signals.Network.OnLocalTeamSelected.RemoveListener(new Action(HandleLocalTeamSelected));
		}

		private static void Log(string p_message, params object[] p_args)
		{
		}

		public static void HandleTeamFormationUpdated(FieldSide p_team, TeamFormation p_formation)
		{
			// FieldSide.Mine is replaced with the local team's concrete side, so that the
			// IsTeamLocal check below compares a concrete side.
			if (p_team == FieldSide.Mine)
			{
				p_team = NetworkManager.LocalTeam;
			}
			// Only local-team formations are queued, and only during a networked game. Changes to
			// the remote team are never sent back.
			if (NetworkManager.IsInGame && NetworkManager.IsTeamLocal(p_team))
			{
				m_formationToSend = p_formation;
			}
		}

		private void Update()
		{
			if (MatchInfoHandler.m_formationToSend != null)
			{
				// This sends NetworkManager.LocalTeam rather than the side the formation was
				// queued for. The two match because only local-team formations are queued.
				MatchInfoHandler.SendUpdateMatchInfoTeamEvent(NetworkManager.LocalTeam, MatchInfoHandler.m_formationToSend);
				// Cleared after sending, so each queued formation is sent only once.
				MatchInfoHandler.m_formationToSend = null;
			}
		}

		public static void HandlePlayerInfoUpdated(FieldSide p_team, MatchInfo.Player p_playerInfo)
		{
			// Unlike formation changes, p_team is not remapped from FieldSide.Mine, and the event
			// is sent immediately instead of being queued.
			if (NetworkManager.IsInGame && NetworkManager.IsTeamLocal(p_team))
			{
				MatchInfoHandler.SendUpdatePlayerInfoEvent(p_team, p_playerInfo);
			}
		}

		private void HandleStadiumUpdated(StadiumModel p_stadium, bool p_sendNetworkEvent)
		{
			// The flag lets a caller change the stadium without broadcasting it.
			// HandleUpdateMatchInfoStadiumEvent uses this when it calls SetStadium with false.
			if (NetworkManager.IsInGame && p_sendNetworkEvent)
			{
				MatchInfoHandler.SendUpdateMatchInfoStadiumEvent(p_stadium);
			}
		}

		public static void HandleLocalTeamSelected()
		{
			if (NetworkManager.IsInGame)
			{
				MatchInfoHandler.SendTeamSelectionFinishedEvent(NetworkManager.LocalTeam);
			}
		}

		/// <summary>
		/// Every id is cast to sbyte, so enum values must fit in -128..127. A new ChildNameKeys
		/// list is built each time in the fixed order Child1, Child2, Child3.
		/// HandleUpdateMatchInfoTeamEvent reads the keys back by index in that same order.
		/// </summary>
		private static void SendUpdateMatchInfoTeamEvent(FieldSide p_team, TeamFormation p_formation)
		{
			UpdateMatchInfoTeamEvent updateMatchInfoTeamEvent = EventPool<UpdateMatchInfoTeamEvent>.Get();
			updateMatchInfoTeamEvent.TeamId = (sbyte)p_team;
			updateMatchInfoTeamEvent.Captain = (sbyte)p_formation.Captain;
			updateMatchInfoTeamEvent.Child1 = (sbyte)p_formation.GetCharacter(TeamPosition.Child1);
			updateMatchInfoTeamEvent.Child2 = (sbyte)p_formation.GetCharacter(TeamPosition.Child2);
			updateMatchInfoTeamEvent.Child3 = (sbyte)p_formation.GetCharacter(TeamPosition.Child3);
			updateMatchInfoTeamEvent.CaptainItems = p_formation.CaptainItems;
			updateMatchInfoTeamEvent.GoalkeeperItems = p_formation.GoalkeeperItems;
			updateMatchInfoTeamEvent.ChildNameKeys = new List<string>();
			updateMatchInfoTeamEvent.ChildNameKeys.Add(p_formation.GetMinionName(TeamPosition.Child1));
			updateMatchInfoTeamEvent.ChildNameKeys.Add(p_formation.GetMinionName(TeamPosition.Child2));
			updateMatchInfoTeamEvent.ChildNameKeys.Add(p_formation.GetMinionName(TeamPosition.Child3));
			NetworkManager.SendEvent<UpdateMatchInfoTeamEvent>(EventCodes.UpdateMatchInfoTeam, updateMatchInfoTeamEvent, true);
		}

		private static void SendUpdatePlayerInfoEvent(FieldSide p_team, MatchInfo.Player p_playerInfo)
		{
			UpdatePlayerInfoEvent updatePlayerInfoEvent = EventPool<UpdatePlayerInfoEvent>.Get();
			updatePlayerInfoEvent.TeamId = (sbyte)p_team;
			updatePlayerInfoEvent.PlayerName = p_playerInfo.Name;
			updatePlayerInfoEvent.PlayerRating = p_playerInfo.Rating;
			updatePlayerInfoEvent.PlayerClubId = (sbyte)p_playerInfo.Club;
			updatePlayerInfoEvent.PlayerLevel = (sbyte)p_playerInfo.PlayerLevel;
			updatePlayerInfoEvent.PlayerRank = (sbyte)p_playerInfo.PlayerRank;
			// The client version travels with the player info, so the receiver can pass it to
			// Matchmaker.CheckClientVersion.
			updatePlayerInfoEvent.GameClientVersion = Matchmaker.GameClientVersion;
			NetworkManager.SendEvent<UpdatePlayerInfoEvent>(EventCodes.UpdatePlayerInfo, updatePlayerInfoEvent, true);
		}

		private static void SendUpdateMatchInfoStadiumEvent(StadiumModel p_stadium)
		{
			UpdateMatchInfoStadiumEvent updateMatchInfoStadiumEvent = EventPool<UpdateMatchInfoStadiumEvent>.Get();
			updateMatchInfoStadiumEvent.StadiumId = (sbyte)p_stadium;
			NetworkManager.SendEvent<UpdateMatchInfoStadiumEvent>(EventCodes.UpdateMatchInfoStadium, updateMatchInfoStadiumEvent, true);
		}

		private static void SendTeamSelectionFinishedEvent(FieldSide p_team)
		{
			TeamSelectionFinishedEvent teamSelectionFinishedEvent = EventPool<TeamSelectionFinishedEvent>.Get();
			teamSelectionFinishedEvent.TeamId = (sbyte)p_team;
			NetworkManager.SendEvent<TeamSelectionFinishedEvent>(EventCodes.TeamSelectionFinished, teamSelectionFinishedEvent, true);
		}

		/// <summary>
		/// Sends no payload. The other clients answer it in HandleUpdateMatchInfoRequestEvent by
		/// resending their current stadium, team and player info.
		/// </summary>
		public static void RequestMatchData()
		{
			NetworkManager.SendEvent(EventCodes.UpdateMatchInfoRequest, false);
		}

		public override void HandleEvent(byte p_eventCode, byte[] p_rawData, int p_senderID, NetworkManager p_manager)
		{
			// Events whose sender is this client are skipped, so local state is changed only by
			// data from other clients.
			if (p_senderID != NetworkManager.LocalClientId)
			{
				// Codes not listed here are ignored.
				switch (p_eventCode)
				{
				case EventCodes.UpdateMatchInfoTeam:
					this.HandleUpdateMatchInfoTeamEvent(base.GetEventData<UpdateMatchInfoTeamEvent>(p_rawData));
					break;
				case EventCodes.UpdateMatchInfoStadium:
					this.HandleUpdateMatchInfoStadiumEvent(base.GetEventData<UpdateMatchInfoStadiumEvent>(p_rawData));
					break;
				case EventCodes.UpdateMatchInfoRequest:
					this.HandleUpdateMatchInfoRequestEvent();
					break;
				case EventCodes.TeamSelectionFinished:
					this.HandleTeamSelectionFinishedEvent(base.GetEventData<TeamSelectionFinishedEvent>(p_rawData));
					break;
				case EventCodes.UpdatePlayerInfo:
					this.HandleUpdatePlayerInfoEvent(base.GetEventData<UpdatePlayerInfoEvent>(p_rawData));
					break;
				}
			}
		}

		private void HandleUpdateMatchInfoTeamEvent(UpdateMatchInfoTeamEvent p_data)
		{
			FieldSide fieldSide = (FieldSide)p_data.TeamId;
			// Data claiming to describe the local team is dropped, so an incoming event cannot
			// overwrite this client's own team.
			if (!NetworkManager.IsTeamLocal(fieldSide))
			{
				CharacterModel captain = (CharacterModel)p_data.Captain;
				CharacterModel child1 = (CharacterModel)p_data.Child1;
				CharacterModel child2 = (CharacterModel)p_data.Child2;
				CharacterModel child3 = (CharacterModel)p_data.Child3;
				MatchInfoHandler.Log("HandleUpdateMatchInfoTeamEvent team:{0} captain:{1} child1:{2} child2:{3} child3:{4}", new object[]
				{
					fieldSide,
					captain,
					child1,
					child2,
					child3
				});
				GameFlowFacade.SetCharacterModel(fieldSide, TeamPosition.Captain, captain);
				GameFlowFacade.SetCharacterModel(fieldSide, TeamPosition.Child1, child1);
				GameFlowFacade.SetCharacterModel(fieldSide, TeamPosition.Child2, child2);
				GameFlowFacade.SetCharacterModel(fieldSide, TeamPosition.Child3, child3);
				GameFlowFacade.SetCharacterItems(fieldSide, p_data.CaptainItems, p_data.GoalkeeperItems);
				// Name keys are applied only when at least three are present. With a list of two,
				// for example, the characters and items still update but the minion names keep
				// their old values.
				bool hasNameKeys = p_data.ChildNameKeys != null && p_data.ChildNameKeys.Count >= 3;
				if (hasNameKeys)
				{
					GameFlowFacade.SetMinionName(fieldSide, TeamPosition.Child1, p_data.ChildNameKeys[0]);
					GameFlowFacade.SetMinionName(fieldSide, TeamPosition.Child2, p_data.ChildNameKeys[1]);
					GameFlowFacade.SetMinionName(fieldSide, TeamPosition.Child3, p_data.ChildNameKeys[2]);
				}
			}
		}

		private void HandleUpdatePlayerInfoEvent(UpdatePlayerInfoEvent p_data)
		{
			FieldSide fieldSide = (FieldSide)p_data.TeamId;
			if (!NetworkManager.IsTeamLocal(fieldSide))
			{
				GameFlowFacade.SetPlayerInfo(fieldSide, p_data.PlayerName, p_data.PlayerRating, p_data.PlayerClubId, p_data.PlayerLevel, p_data.PlayerRank);
				// Runs only for a remote team's info, after that info has been stored.
				Matchmaker.CheckClientVersion(p_data.GameClientVersion);
			}
		}

		private void HandleUpdateMatchInfoStadiumEvent(UpdateMatchInfoStadiumEvent p_data)
		{
			StadiumModel stadium = (StadiumModel)p_data.StadiumId;
			// Passing false keeps the received stadium from being broadcast again.
			// StadiumWasSelected then records that a remote stadium choice has arrived.
			GameFlowFacade.SetStadium(stadium, false);
			NetworkManager.StadiumWasSelected = true;
		}

		/// <summary>
		/// Resends stadium, formation and player info in that order. Selection-finished is added
		/// only if the local team was already chosen, so the requester still learns of a selection
		/// it may have missed.
		/// </summary>
		private void HandleUpdateMatchInfoRequestEvent()
		{
			MatchInfo matchInfo = GameFlowFacade.GetMatchInfo();
			MatchInfoHandler.SendUpdateMatchInfoStadiumEvent(matchInfo.Stadium);
			FieldSide localTeam = NetworkManager.LocalTeam;
			MatchInfoHandler.SendUpdateMatchInfoTeamEvent(localTeam, matchInfo.GetTeam(localTeam).Formation);
			MatchInfoHandler.SendUpdatePlayerInfoEvent(localTeam, matchInfo.GetPlayer(localTeam));
			if (NetworkManager.LocalTeamWasSelected)
			{
				MatchInfoHandler.SendTeamSelectionFinishedEvent(localTeam);
			}
		}

		private void HandleTeamSelectionFinishedEvent(TeamSelectionFinishedEvent p_data)
		{
			// The payload's TeamId is not read. Any TeamSelectionFinished event from another
			// client sets the flag.
			NetworkManager.RemoteTeamWasSelected = true;
		}
	}
}
