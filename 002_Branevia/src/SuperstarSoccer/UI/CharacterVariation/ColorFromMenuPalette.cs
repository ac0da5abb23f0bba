/*
 * Tints whichever Text, Image, RawImage or Renderer sits on this object with a menu palette color
 * for the chosen captain and variant. Setting Secondary or Captain, or enabling the object, picks
 * a new target color. Each Update moves the shown color toward that target at LerpSpeed.
 */
using Branevia.SuperstarSoccer.Balance.Character;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class ColorFromMenuPalette : MonoBehaviour
	{
		private bool m_secondary;
		private CharacterModel m_captain;

		public MenuTeamPalettes.PaletteLocation Location;

		public float LerpSpeed;

		private Text m_text;
		private Image m_image;
		private RawImage m_rawImage;
		private Renderer m_renderer;
		
		private ColorLerper m_lerper;

		private bool m_initialized;

		public bool Secondary
		{
			// Each setter picks a new target at once, so setting both Secondary and Captain asks
			// for a color twice.
			set { m_secondary = value; UpdateColor(); }
		}

		public CharacterModel Captain
		{
			set { m_captain = value; UpdateColor(); }
		}
		
		private void Initialize()
		{
			if (m_initialized)
				return;

			m_initialized = true;

			m_lerper = new ColorLerper();

			// A speed of zero or below becomes very large, so the color jumps to its target almost
			// at once.
			if (LerpSpeed <= 0.0f)
				LerpSpeed = 99999.0f;
		}

		void OnEnable()
		{
			// Also runs Initialize, so the lerper exists before the first Update uses it.
			UpdateColor();
		}

		void OnDisable()
		{
			// Disabling drops the blend in progress and starts over with a fresh lerper.
			m_lerper = new ColorLerper();
		}

		void Update()
		{
			m_lerper.Update(LerpSpeed * Time.deltaTime);
			SetColor(m_lerper.CurrentColor);
		}

		private void GetComponents()
		{
			m_text = GetComponent<Text>();
			m_image = GetComponent<Image>();
			m_rawImage = GetComponent<RawImage>();
			m_renderer = GetComponent<Renderer>();
		}

		private void UpdateColor()
		{
			Initialize();
			m_lerper.LerpTo(MenuTeamPalettes.GetColor(Location, m_captain, m_secondary));
		}

		private void SetColor(Color p_color)
		{
			// Components are looked up again on every call, so ones added or removed at runtime
			// are picked up.
			GetComponents();

			if (m_text != null)
				m_text.color = p_color;
			if (m_image != null)
				m_image.color = p_color;
			if (m_rawImage != null)
				m_rawImage.color = p_color;
			if (m_renderer != null)
				m_renderer.material.color = p_color;
		}
	}
}
