/*
 * Maps character models to gameplay roles and builds the resource names that their preview and
 * gameplay models load under.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Characters
{
	public class CharacterInfoFacade
	{
		public static CharacterRole GetCharacterRole(CharacterModel p_character)
		{
			switch (p_character)
			{
			case CharacterModel.PlaymakerKid:
			case CharacterModel.Pearl:
			case CharacterModel.Mordecai:
			case CharacterModel.UncleGrandpa:
			case CharacterModel.PandaBear:
				return CharacterRole.Playmaker;
			case CharacterModel.OffensiveKid:
			case CharacterModel.Finn:
			case CharacterModel.Marceline:
			case CharacterModel.Rigby:
			case CharacterModel.Amethyst:
			case CharacterModel.Gumball:
			case CharacterModel.Anais:
				return CharacterRole.Offensive;
			case CharacterModel.DefensiveKid:
			case CharacterModel.Steven:
			case CharacterModel.Jake:
			case CharacterModel.Garnet:
			case CharacterModel.Clarence:
			case CharacterModel.Darwin:
			case CharacterModel.IceBear:
				return CharacterRole.Defensive;
			case CharacterModel.GoalKeeper:
				return CharacterRole.GoalKeeper;
			// An unknown model logs an error and falls back to Playmaker, so callers always
			// receive a role.
			default:
				Debug.LogError("[CharacterInfoFacade::GetCharacterRole] Unknown character: " + p_character);
				return CharacterRole.Playmaker;
			}
		}

		public static string GetResourcePathForPreviewModel(CharacterModel p_character)
		{
			// The preview name is the enum name plus "_ui", so a model named Steven maps to
			// "Steven_ui".
			return p_character.ToString() + "_ui";
		}

		public static string GetResourcePathForGameplayModel(CharacterModel p_character, FieldSide p_team)
		{
			// The gameplay name is the bare enum name and comes out the same for either field
			// side.
			return p_character.ToString();
		}
	}
}
