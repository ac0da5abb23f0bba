/*
 * Holds in-match colors for each captain and variant, and applies them to each side's HUD special
 * bar or returns character indicator colors. The instance registers itself in Awake, and both
 * static calls look up the palette first and fall back when none exists.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.Match;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class TeamPalettes : MonoBehaviour
	{
		[System.Serializable]
		public class PaletteEntry
		{
			public CharacterModel Captain;
			public bool Secondary;

			[Header("Special Bar Gradients & bg")]
			public Color SpecialBarColor1 = Color.white;
			public Color SpecialBarColor2 = Color.white;
			public Color SpecialFillColor1 = Color.white;
			public Color SpecialFillColor2 = Color.white;
			public Color SpecialBackgroundColor = Color.white;
			public Color SpecialOutlineColor = Color.white;

			[Header("Character indicator")]
			public Color CharacterIndicatorColorA = Color.red;
			public Color CharacterIndicatorColorB = Color.yellow;
		}

		[System.Serializable]
		public class TeamImages
		{
			public Image SpecialBar;
			public Image SpecialFill;
			public Image SpecialBG;
			public Image SpecialOutline;
		}

		private static TeamPalettes m_instance;
		public List<PaletteEntry> UiPalettes = new List<PaletteEntry>();

		[Header("UI Target Images List")]
		public TeamImages LeftTeamImages;
		public TeamImages RightTeamImages;

		void Awake()
		{
			m_instance = this;
		}

		/// <summary>
		/// Prefers the entry whose Secondary flag matches and otherwise uses the captain's first
		/// entry. Example: with only (A, primary), asking for (A, secondary) still returns it; an
		/// unknown captain returns null.
		/// </summary>
		private PaletteEntry GetPalette(CharacterModel p_captain, bool p_secondary)
		{
			PaletteEntry palette = null;
			for (int i = 0; i < UiPalettes.Count; ++i)
			{
				if (UiPalettes[i].Captain == p_captain)
				{
					if (palette == null)
						palette = UiPalettes[i];

					if (UiPalettes[i].Secondary == p_secondary)
					{
						palette = UiPalettes[i];
						break;
					}
				}
			}

			return palette;
		}

		public static void ApplyOnHUD(FieldSide p_team, CharacterModel p_captain, bool p_secondary)
		{
			// Any side other than Left, Undefined included, uses the right side's images.
			TeamImages teamImages = (p_team == FieldSide.Left ? m_instance.LeftTeamImages : m_instance.RightTeamImages);
			PaletteEntry palette = m_instance.GetPalette(p_captain, p_secondary);

			// Without a palette the HUD keeps its current materials.
			if (palette != null)
			{
				// Works on a copy of the current material so a material shared with the other side
				// or with assets is left unchanged; each call makes new copies.
				Material barMat = Instantiate(teamImages.SpecialBar.material);
				// The two gradient colors are written into the shader properties _FirstColor and
				// _SecondColor.
				barMat.SetColor("_FirstColor", palette.SpecialBarColor1);
				barMat.SetColor("_SecondColor", palette.SpecialBarColor2);
				teamImages.SpecialBar.material = barMat;

				Material fillMat = Instantiate(teamImages.SpecialFill.material);
				fillMat.SetColor("_FirstColor", palette.SpecialFillColor1);
				fillMat.SetColor("_SecondColor", palette.SpecialFillColor2);
				teamImages.SpecialFill.material = fillMat;
			}
		}

		public static void GetCharacterIndicatorColors(CharacterModel p_captain, bool p_secondary, out Color p_colorA, out Color p_colorB)
		{
			PaletteEntry palette = m_instance.GetPalette(p_captain, p_secondary);

			if (palette != null)
			{
				p_colorA = palette.CharacterIndicatorColorA;
				p_colorB = palette.CharacterIndicatorColorB;
			}
			else
			{
				p_colorA = Color.white;
				p_colorB = Color.gray;
			}
		}
	}
}
