/*
 * Keeps one static list of registered CharacterActor instances for queries by distance, team or
 * goalkeeper role. Actors add and remove themselves, and query methods append results to a
 * caller-owned list without clearing it. The list is cleared on Start and on level load.
 */
using Branevia.SuperstarSoccer.Actor;
using System.Collections.Generic;
using UnityEngine;
using Branevia.SuperstarSoccer.Match;

namespace Branevia.SuperstarSoccer.Gameplay
{
	public class CharacterManager : MonoBehaviour
	{
		/// <summary>
		/// Static, so shared by every CharacterManager instance; any instance's Start clears all
		/// registrations.
		/// </summary>
		static List<CharacterActor> m_characters = new List<CharacterActor>();

		public static void RegisterCharacter(CharacterActor p_character)
		{
			m_characters.Add(p_character);
		}
		
		public static void UnregisterCharacter(CharacterActor p_character)
		{
			m_characters.Remove(p_character);
		}

		public static void GetCharactersNearby(Vector3 p_position, float p_distance, List<CharacterActor> p_result, System.Predicate<CharacterActor> p_condition = null)
		{
			float sqrDistance = p_distance * p_distance;

			for (int i = 0; i < m_characters.Count; i++)
			{
				if (p_condition != null && !p_condition(m_characters[i])) { continue; }

				// Compares squared distances to avoid a square root; characters exactly at
				// p_distance are excluded.
				float sqrCharacterDistance = Vector3.SqrMagnitude(p_position - m_characters[i].transform.position);
				if (sqrCharacterDistance < sqrDistance)
				{
					p_result.Add(m_characters[i]);
				}
			}
		}

		/// <summary>
		/// Returns the first goalkeeper on that side, or null if none is registered.
		/// </summary>
		public static CharacterActor GetGoalKeeper(FieldSide p_team)
		{
			for (int i = 0; i < m_characters.Count; i++)
			{
				if (m_characters[i].IsGoalKeeper && m_characters[i].Team == p_team)
				{
					return m_characters[i];
				}
			}
			return null;
		}

		public static void GetAllCharacters(List<CharacterActor> p_result)
		{
			for(int i = 0; i < m_characters.Count; ++i)
			{
				p_result.Add(m_characters[i]);
			}
		}
		public static void GetTeamCharacters(FieldSide p_team, List<CharacterActor> p_result)
		{
			for (int i = 0; i < m_characters.Count; ++i)
			{
				if(m_characters[i].Team == p_team)
				 p_result.Add(m_characters[i]);
			}
		}
		/// <summary>
		/// Registrations made before this Start runs are dropped.
		/// </summary>
		void Start()
		{
			Reset();
		}

		void OnLevelWasLoaded()
		{
			Reset();
		}

		void Reset()
		{
			m_characters.Clear();
		}
	}
}
