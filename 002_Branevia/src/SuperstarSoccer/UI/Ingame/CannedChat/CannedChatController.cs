/*
 * Dispatches a chosen canned chat message, tagged with the local team, on the gameplay signal that
 * CannedChatMessageView listens to.
 */
using Branevia.SuperstarSoccer;
using Branevia.SuperstarSoccer.GameFlow.Facade;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Ingame.CannedChat
{
	public class CannedChatController
	{
		public static void SelectMessageOption(int pMessageId, int pPlayerClubId, bool pIsChampionMessage)
		{
			Signals.Gameplay.OnCannedChatMessage.Dispatch(NetworkManager.LocalTeam, pMessageId, pPlayerClubId, pIsChampionMessage);
		}
	}
}
