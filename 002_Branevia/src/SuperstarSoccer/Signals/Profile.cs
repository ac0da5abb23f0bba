/*
 * Shared static signals for profile progress: player level-ups carry an int, captain level-ups
 * carry a character model and an int, and club match victories carry an int.
 */
using UnityEngine;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Balance.Character;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Signals
{
	public static class Profile
	{
		//	Parameters - level up amount or new level
		public static Signal<int> OnPlayerLevelUp = new Signal<int>();
		public static Signal<CharacterModel, int> OnCaptainLevelUp = new Signal<CharacterModel, int>();
		public static Signal<int> OnClubMatchVictory = new Signal<int>();
	}
}
