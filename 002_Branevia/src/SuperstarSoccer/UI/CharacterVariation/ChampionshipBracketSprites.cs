/*
 * Holds the bracket sprite for each character model and serves it through a static lookup. The
 * last enabled instance registers itself and builds a model-to-sprite map from the serialized
 * list.
 */
using System.Collections.Generic;
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;


namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class ChampionshipBracketSprites : MonoBehaviour
	{
		static ChampionshipBracketSprites m_instance;

		[System.Serializable]
		public class CharacterBracketSprite
		{
			public CharacterModel Character;
			public Sprite Sprite;
		}

		public List<CharacterBracketSprite> BracketSpriteList = new List<CharacterBracketSprite>();

		private Dictionary<CharacterModel, Sprite> m_spriteMap = new Dictionary<CharacterModel, Sprite>();


		public static Sprite GetSprite(CharacterModel p_model)
		{
			// Returns null when no instance is registered or the model has no entry.
			if (m_instance == null)
				return null;

			Sprite sprite;
			m_instance.m_spriteMap.TryGetValue(p_model, out sprite);
			return sprite;
		}

		void OnEnable()
		{
			m_instance = this;

			Initialize();
		}

		void OnDestroy()
		{
			if (m_instance == this)
				m_instance = null;
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated key, so each character may appear only once in the
		/// list.
		/// </summary>
		private void Initialize()
		{
			for (int i = 0; i < BracketSpriteList.Count; ++i )
				m_spriteMap.Add(BracketSpriteList[i].Character, BracketSpriteList[i].Sprite);
		}
	}
}
