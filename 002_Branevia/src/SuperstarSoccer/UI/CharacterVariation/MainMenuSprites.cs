/*
 * Serves club icons and attachable item category icons through static calls on the last enabled
 * instance. An enabled instance is required, since the calls read its lists directly.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class MainMenuSprites : MonoBehaviour
	{
		[System.Serializable]
		public struct ClubSprite
		{
			public EPlayerClub Club;
			public Sprite Icon;
			public Sprite MiniIcon;
			public Sprite ChampionIcon;
			public Sprite ChampionMiniIcon;
		}

		[SerializeField]
		private List<ClubSprite> m_playerClubSprites = new List<ClubSprite>();

		[System.Serializable]
		public struct AttachableItemCategorySprite
		{
			public AttachableItems.AttachableItemCategory ItemCategory;
			public Sprite Icon;
		}

		[SerializeField]
		private List<AttachableItemCategorySprite> m_attachableItemCategorySprites = new List<AttachableItemCategorySprite>();

		private static MainMenuSprites m_instance = null;

		void OnEnable()
		{
			m_instance = this;
		}

		void OnDisable()
		{
			if (m_instance == this)
				m_instance = null;
		}

		public static Sprite GetClubSprite(EPlayerClub p_club, bool pMini = false, bool pChampion = false)
		{
			// List.Find returns a default struct when no entry matches, so an unknown club yields
			// null sprites.
			ClubSprite clubSprite = m_instance.m_playerClubSprites.Find(a => a.Club == p_club);

			// Example: pMini true and pChampion false returns MiniIcon, while both true returns
			// ChampionMiniIcon.
			if (pMini)
				return pChampion ? clubSprite.ChampionMiniIcon : clubSprite.MiniIcon;

			return pChampion ? clubSprite.ChampionIcon : clubSprite.Icon;
		}

		public static Sprite GetAttachableItemCategorySprite(Branevia.SuperstarSoccer.AttachableItems.AttachableItemCategory p_category)
		{
			// An unlisted category gets the default struct, so the result is a null sprite.
			AttachableItemCategorySprite clubSprite = m_instance.m_attachableItemCategorySprites.Find(a => a.ItemCategory == p_category);
			return clubSprite.Icon;
		}
	}
}
