/*
 * Serves frame colors and materials by frame type through a static call on the last enabled
 * instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Branevia.SuperstarSoccer.UI.CharacterVariation
{
	public class MenuCaptainFramePalettes : MonoBehaviour
	{
		[Serializable]
		public struct FramePalette
		{
			public ECaptainFrameType FrameType;
			public Color FrameColor;
			public Material FrameMaterial;
		}

		[SerializeField]
		private List<FramePalette> m_clubPalettes = new List<FramePalette>();

		private static MenuCaptainFramePalettes m_instance;
		void OnEnable()
		{
			m_instance = this;
		}

		void OnDisable()
		{
			if (m_instance == this)
				m_instance = null;
		}

		public static FramePalette GetFramePalette(ECaptainFrameType p_frameType)
		{
			// The first matching entry wins; an unknown type gives a default palette with a clear
			// color and no material.
			return m_instance.m_clubPalettes.Find(palette => palette.FrameType == p_frameType);
		}


	}
}
