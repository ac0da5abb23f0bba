/*
 * Maps each captain, in a primary or secondary variant, to colors for named menu locations. The
 * instance registers itself in Awake, and GetColor looks up the captain's entry and then the
 * location's color.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class MenuTeamPalettes : MonoBehaviour
	{
		private static MenuTeamPalettes m_instance;
		public enum PaletteLocation
		{
			None = 0,

			CaptainSelectCaptainName = 200,
			LoadingOrEndMatchSidesBack = 300,
			LoadingOrEndMatchSidesFill = 301,
			LoadingOrEndMatchSidesGradient = 302,
			LoadingOrEndMatchSidesGradient2 = 303,
			EndMatchText = 304,
			SelectMinionBG = 400,
			SelectCaptainPrimaryColor = 500,
			SelectCaptainSecondaryColor = 501
		}

		[System.Serializable]
		public class PaletteEntry
		{
			public PaletteLocation Location;
			public Color Color;
		}

		[System.Serializable]
		public class CaptainEntry
		{
			public CharacterModel Captain;
			public bool Secondary;
			public List<PaletteEntry> Colors;

			public Color GetColor(PaletteLocation p_location)
			{
				for (int i = 0; i < Colors.Count; ++i)
				{
					if (Colors[i].Location == p_location)
						return Colors[i].Color;
				}

				// A location missing from the entry falls back to gray.
				return Color.gray;
			}
		}

		public List<CaptainEntry> MenuPalettes = new List<CaptainEntry>();

		void Awake()
		{
			m_instance = this;
		}

		/// <summary>
		/// Prefers the entry whose Secondary flag matches and otherwise uses the captain's first
		/// entry. Example: with entries (A, primary) and (A, secondary), asking for (A, secondary)
		/// returns the second, while with only (A, primary) the same request returns that entry.
		/// </summary>
		private CaptainEntry GetPalette(CharacterModel p_captain, bool p_secondary)
		{
			CaptainEntry palette = null;
			for (int i = 0; i < MenuPalettes.Count; ++i)
			{
				if (MenuPalettes[i].Captain == p_captain)
				{
					if (palette == null)
						palette = MenuPalettes[i];

					if (MenuPalettes[i].Secondary == p_secondary)
					{
						palette = MenuPalettes[i];
						break;
					}
				}
			}

			return palette;
		}

		public static Color GetColor(PaletteLocation p_location, CharacterModel p_captain, bool p_secondary)
		{
			CaptainEntry palette = m_instance.GetPalette(p_captain, p_secondary);

			if (palette != null)
				return palette.GetColor(p_location);

			// An unknown captain yields gray, the same as a missing location.
			return Color.gray;
		}
	}
}
