// Stand-in for the Unity engine (UnityEngine): renderers holding their materials and settings; nothing is drawn.
using UnityEngine.Rendering;

namespace UnityEngine
{
	/// <summary>
	/// Renderers only hold their materials and settings. The material getter copies the first
	/// shared material once, as Unity does. LineRenderer keeps its points in an array that
	/// SetVertexCount resizes.
	/// </summary>
	public class Renderer : Component
	{
		private Material[] m_materials = new Material[0];
		private bool m_ownsMaterial;

		public bool enabled = true;
		public int sortingOrder;
		public bool receiveShadows = true;
		public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set
			{
				if (m_materials.Length == 0)
				{
					m_materials = new Material[1];
				}
				m_materials[0] = value;
				m_ownsMaterial = false;
			}
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set
			{
				m_materials = (Material[])value.Clone();
				m_ownsMaterial = false;
			}
		}

		// As in Unity, the first read gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_ownsMaterial && sharedMaterial != null)
				{
					m_materials[0] = new Material(m_materials[0]);
					m_ownsMaterial = true;
				}
				return sharedMaterial;
			}
			set
			{
				sharedMaterial = value;
				m_ownsMaterial = true;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public Bounds localBounds;
		public bool updateWhenOffscreen;
	}

	public class ParticleSystemRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
		private Vector3[] m_positions = new Vector3[0];

		public float startWidth = 1f;
		public float endWidth = 1f;
		public Color startColor = Color.white;
		public Color endColor = Color.white;

		public void SetWidth(float start, float end)
		{
			startWidth = start;
			endWidth = end;
		}

		public void SetColors(Color start, Color end)
		{
			startColor = start;
			endColor = end;
		}

		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref m_positions, count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			m_positions[index] = position;
		}
	}
}
