/*
 * Sorts the character-model enum into captains, kids and the goalkeeper, and maps between models,
 * roles and string keys. The static constructor runs once before first use and fills the key list
 * and the two fixed rosters. IsCaptain, GetMinionModelFromRole and GetRoleFromCharacter are
 * extension methods, so callers can write model.IsCaptain(). IsMinion and IsGumballCharacter are
 * plain static calls. The captain check works by exclusion: any model that is not None, a kid or
 * GoalKeeper counts as a captain.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Balance.Character
{
	public static class CharacterEnums
	{
		public static readonly List<CharacterModel> AllCaptains;
		public static readonly List<CharacterModel> AllKids;

		private static readonly List<string> m_captainKeys;

		/// <summary>
		/// Builds m_captainKeys from every enum value except None, lowercased with the invariant
		/// culture so the keys do not depend on the device locale.
		/// </summary>
		static CharacterEnums()
		{
			Array captainArray = Enum.GetValues(typeof(CharacterModel));
			m_captainKeys = new List<string>(captainArray.Length);

			foreach (CharacterModel model in captainArray)
			{
				if (model != CharacterModel.None)
				{
					m_captainKeys.Add(model.ToString().ToLowerInvariant());
				}
			}

            // This roster of 16 models is written by hand and not derived from the enum, so a
            // model added to the enum is missing here unless it is listed, even though IsCaptain
            // returns true for it.
            AllCaptains = new List<CharacterModel>()
            {
                CharacterModel.Amethyst,
                CharacterModel.Anais,
				CharacterModel.Clarence,
                CharacterModel.Darwin,
                CharacterModel.Finn,
                CharacterModel.Garnet,
                CharacterModel.Gumball,
                CharacterModel.IceBear,
                CharacterModel.Jake,
                CharacterModel.Marceline,
                CharacterModel.Mordecai,
                CharacterModel.PandaBear,
                CharacterModel.Pearl,
                CharacterModel.Rigby,
                CharacterModel.Steven,
                CharacterModel.UncleGrandpa,
            };

            AllKids = new List<CharacterModel>()
            {
                CharacterModel.DefensiveKid,
                CharacterModel.OffensiveKid,
                CharacterModel.PlaymakerKid,
            };
		}

		public static bool IsCaptain(this CharacterModel p_character)
		{
			switch (p_character)
			{
				// These return false, and IsMinion rejects None as well, so None is the only value
				// that both checks reject.
				case CharacterModel.None:
				case CharacterModel.OffensiveKid:
				case CharacterModel.DefensiveKid:
				case CharacterModel.PlaymakerKid:
				case CharacterModel.GoalKeeper:

					return false;
				default:
					return true;
			}
		}

		public static bool IsMinion(CharacterModel p_character)
		{
			switch (p_character)
			{
				case CharacterModel.OffensiveKid:
				case CharacterModel.DefensiveKid:
				case CharacterModel.PlaymakerKid:
				case CharacterModel.GoalKeeper:

					return true;
				default:
					return false;
			}
		}

        public static bool IsGumballCharacter(CharacterModel p_character)
        {
            switch (p_character)
            {
                case CharacterModel.Gumball: 
                case CharacterModel.Anais:
                case CharacterModel.Darwin:

                    return true;
                default:
                    return false;
            }
        }

		public static CharacterModel GetMinionModelFromRole(this CharacterRole p_role)
		{
			switch (p_role)
			{
				case CharacterRole.Offensive:
					return CharacterModel.OffensiveKid;
				case CharacterRole.Defensive:
					return CharacterModel.DefensiveKid;
				case CharacterRole.Playmaker:
					return CharacterModel.PlaymakerKid;
				default:
					// Any role other than the three kid roles, such as GoalKeeper or Captain, maps
					// to None.
					return CharacterModel.None;
			}
		}

		public static CharacterRole GetRoleFromCharacter(this CharacterModel p_character)
		{
			switch (p_character)
			{
				case CharacterModel.OffensiveKid:
					return CharacterRole.Offensive;
				case CharacterModel.DefensiveKid:
					return CharacterRole.Defensive;
				case CharacterModel.PlaymakerKid:
					return CharacterRole.Playmaker;
				case CharacterModel.GoalKeeper:
					return CharacterRole.GoalKeeper;
				// Every unlisted model, including None, falls back to Captain, so None maps to
				// Captain even though IsCaptain(None) is false.
				default:
					return CharacterRole.Captain;
			}
		}

		public static string GetCaptainKey(CharacterModel p_captain)
		{
			if (IsCaptain(p_captain))
			{
				// Reads the key list built by the static constructor at the position given by the
				// model's integer value.
				return m_captainKeys[(int)p_captain];
			}
			// A non-captain logs an error and gets the literal key "none" rather than an
			// exception.
			Debug.LogError("[CharacterEnums::GetCaptainKey] " + p_captain.ToString() + " is not a captain.");
			return "none";
		}
	}
}
