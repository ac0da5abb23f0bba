/*
 * Passes a screen-space rectangle, given by two corner transforms, to per-mask copies of chosen
 * materials that its child graphics and particles use. Awake copies each listed material.
 * OnEnable, which requires a Screen Space - Camera canvas, swaps matching child materials for
 * those copies and writes the coordinates. Update rewrites the coordinates each frame only when
 * RecalculateEveryFrame is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
	public class SoftMask : MonoBehaviour
	{
        public Transform BottomLeftCorner;
        public Transform TopRightCorner;
        
		public Material Material;
		public List<Material> ExtraMaterials = new List<Material>();
		public string CoordinatesParameterName = "_MaskCoordinates";

		public bool RecalculateEveryFrame = false;

		/// <summary>
		/// Static scratch lists are shared by every instance to avoid allocating on each
		/// ApplyMaterial call. They are cleared before each use.
		/// </summary>
		private static List<Graphic> m_allGraphics = new List<Graphic>();
		private static List<ParticleSystemRenderer> m_allParticles = new List<ParticleSystemRenderer>();

		private Camera m_camera;
		private List<Material> m_instantiatedMaterials = new List<Material>();
		private int m_coordinatesParameterID;
		
		void Awake()
		{
			if(Material != null)
				ExtraMaterials.Add(Material);
			
			// Removing null entries keeps ExtraMaterials and m_instantiatedMaterials
			// index-aligned, which ApplyMaterial relies on.
			for (var i = 0; i < ExtraMaterials.Count; ++i)
			{
				if (ExtraMaterials[i] == null)
				{
					ExtraMaterials.RemoveAt(i);
					--i;
					continue;
				}
				// The copy lets this mask set its own coordinates without changing the shared
				// asset.
				m_instantiatedMaterials.Add((Material)Material.Instantiate(ExtraMaterials[i]));
			}
			m_coordinatesParameterID = Shader.PropertyToID(CoordinatesParameterName);
			
			//Fixes up a side effect of applying the mask to all the graphics under the masking source.
			Material = null;
		}

		void OnEnable()
		{
			var canvas = GetComponentInParent<Canvas>();
			
			if(canvas.renderMode != RenderMode.ScreenSpaceCamera || canvas.worldCamera == null)
			{
				Debug.LogError("[SoftMask] Only works inside canvases with Render Mode set to Screen Space - Camera.");
				enabled = false;
				return;
			}
			
			m_camera = canvas.worldCamera;
			
			RefreshMask();
		}

		void Update()
		{
			if(RecalculateEveryFrame)
				UpdateCoordinates();
		}

		public void RefreshMask()
		{
			ApplyMaterial();
			UpdateCoordinates();
		}
		
		public void ApplyMaterial()
		{
			m_allGraphics.Clear();
			GetComponentsInChildren(true, m_allGraphics);

			m_allParticles.Clear();
			GetComponentsInChildren(true, m_allParticles);

			//Parse extra materials
			for (var materialIndex = 0; materialIndex < ExtraMaterials.Count; ++materialIndex)
			{
				//UI Elements
				for (var graphicsIndex = 0; graphicsIndex < m_allGraphics.Count; ++graphicsIndex)
				{
					// Only an exact match with the original asset is swapped, so a repeat call
					// leaves already-swapped children as they are.
					if (m_allGraphics[graphicsIndex].material == ExtraMaterials[materialIndex])
						m_allGraphics[graphicsIndex].material = m_instantiatedMaterials[materialIndex];
				}
				
				//Particles
				for (var particleIndex = 0; particleIndex < m_allParticles.Count; ++particleIndex)
				{
					if (m_allParticles[particleIndex].sharedMaterial == ExtraMaterials[materialIndex])
						m_allParticles[particleIndex].sharedMaterial = m_instantiatedMaterials[materialIndex];
				}
			}
		}
        
		private void UpdateCoordinates()
		{
            // Corners are projected to pixels and then divided by the screen size. For example,
            // pixel (480, 270) on a 1920×1080 screen becomes (0.25, 0.25).
            var bottomLeft = m_camera.WorldToScreenPoint(BottomLeftCorner.position);
			var topRight = m_camera.WorldToScreenPoint(TopRightCorner.position);
			
			for (int i = 0, t = m_instantiatedMaterials.Count; i < t; ++i)
			{
                m_instantiatedMaterials[i].SetVector(m_coordinatesParameterID, new Vector4(
                    bottomLeft.x / Screen.width,
                    bottomLeft.y / Screen.height,
                    topRight.x / Screen.width,
                    topRight.y / Screen.height
                    ));
			}
		}
	}
}
