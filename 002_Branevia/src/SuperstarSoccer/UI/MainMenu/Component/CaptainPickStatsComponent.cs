/*
 * Fills the captain details panel from a CaptainStatsData: the localized name, dribble and special
 * names, level, XP, role icon and stat bars. Stats are shown as fractions of a 10-point maximum,
 * and XP as XP over MaxXP. Initialize sets the bars instantly, while later updates animate them
 * through SliderLerp.Value. Listed items are also tinted for the captain.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using Branevia.SuperstarSoccer.UI.MainMenu.Model;
using Branevia.SuperstarSoccer.UI.CharacterVariation;
using Branevia.SuperstarSoccer.UI.Component;

using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.MainMenu.Component
{
	public class CaptainPickStatsComponent : MonoBehaviour
	{
		/// <summary>
		/// The top of the stat scale; for example, a Running of 7 fills the bar to 0.7.
		/// </summary>
		private const float m_maxStatValue = 10.0f;

		[Header("Roles")]
		public GameObject DefensiveRole;
		public GameObject OffensiveRole;
		public GameObject PlaymakerRole;

		[Header("Screen Components")]
		public CompoundLabel CaptainName;
		public CompoundLabel LevelText;
		public Text XPText;
		public Text MaxXPText;
		public Text DribbleText;
		public Text SpecialText;
		public SliderLerp XPSliderLerp;
		public SliderLerp RunningSliderLerp;
		public SliderLerp PassingSliderLerp;
		public SliderLerp TacklingSliderLerp;
		public SliderLerp ShootingSliderLerp;
		public List<ColorFromMenuPalette> CaptainColoredItems = new List<ColorFromMenuPalette>();


		public void Initialize(CaptainStatsData p_captainStats)
		{
			// The first display jumps straight to the values instead of animating up from wherever
			// the bars were.
			ShowCaptainStats(p_captainStats, false);
		}

		public void ShowCaptainStats(CaptainStatsData p_captainStats, bool p_lerp = true)
		{
			CaptainName.Text = LocalizationFacade.GetCharacterName(p_captainStats.Model);
			LevelText.Text = p_captainStats.Level.ToString();
			XPText.text = p_captainStats.XP.ToString();
			MaxXPText.text = "/" + p_captainStats.MaxXP.ToString();
			ShowRoleSymbol(p_captainStats.Role);
			DribbleText.text = LocalizationFacade.GetCharacterDribbleName(p_captainStats.Model);
			SpecialText.text = LocalizationFacade.GetCharacterSpecialName(p_captainStats.Model);

			if (p_lerp)
			{
				// The cast makes this a float division; a MaxXP of 0 gives Infinity or NaN instead
				// of throwing.
				XPSliderLerp.Value = ((float)p_captainStats.XP) / ((float)p_captainStats.MaxXP);
				RunningSliderLerp.Value = p_captainStats.Running / m_maxStatValue;
				PassingSliderLerp.Value = p_captainStats.Passing / m_maxStatValue;
				TacklingSliderLerp.Value = p_captainStats.Tackling / m_maxStatValue;
				ShootingSliderLerp.Value = p_captainStats.Shooting / m_maxStatValue;
			}
			else
			{
				XPSliderLerp.InstantValue = ((float)p_captainStats.XP) / ((float)p_captainStats.MaxXP);
				RunningSliderLerp.InstantValue = p_captainStats.Running / m_maxStatValue;
				PassingSliderLerp.InstantValue = p_captainStats.Passing / m_maxStatValue;
				TacklingSliderLerp.InstantValue = p_captainStats.Tackling / m_maxStatValue;
				ShootingSliderLerp.InstantValue = p_captainStats.Shooting / m_maxStatValue;
			}

			foreach (var item in CaptainColoredItems)
			{
				item.Captain = p_captainStats.Model;
			}
		}

		private void ShowRoleSymbol(CharacterRole p_role)
		{
			// Each role icon is on only for its own role, so a role outside these three shows no
			// icon.
			DefensiveRole.SetActive(p_role == CharacterRole.Defensive);
			OffensiveRole.SetActive(p_role == CharacterRole.Offensive);
			PlaymakerRole.SetActive(p_role == CharacterRole.Playmaker);
		}
	}
}
