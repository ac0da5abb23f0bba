/*
 * Serves each club's menu color and material through a static call on the last enabled instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class MenuClubPalettes : MonoBehaviour
	{
		[Serializable]
		public struct ClubPalette
		{
			public EPlayerClub Club;
			public Color ClubColor;
			public Material ClubMaterial;
		}

		[SerializeField]
		private List<ClubPalette> m_clubPalettes = new List<ClubPalette>();

		private static MenuClubPalettes m_instance;
		void OnEnable()
		{
			m_instance = this;
		}

		void OnDisable()
		{
			if (m_instance == this)
				m_instance = null;
		}

		public static ClubPalette GetClubPalette(EPlayerClub p_club)
		{
			// The first matching entry wins; an unlisted club gives a default palette with no
			// material.
			return m_instance.m_clubPalettes.Find(palette => palette.Club == p_club);
		}


	}
}
