/*
 * Merges the skinned meshes under this object that share a material into one SkinnedMeshRenderer
 * per material, destroying the originals unless TestCombineNow is set. Only renderers with exactly
 * one material and one submesh are grouped, and a material used by a single renderer is left as it
 * is. Each merged renderer sits at this object's origin on the Player layer, takes no part in
 * shadows, and may take its bounds from a "_bounds" box collider. Afterwards the parent Animator
 * is rebound to the changed hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Branevia.SuperstarSoccer.Characters
{
	[ExecuteInEditMode]
	public class CharacterMeshCombiner : MonoBehaviour
	{
		public bool TestCombineNow;

		/// <summary>
		/// Holds the last combined renderer created; ClearCombinedRenderer unloads its mesh and
		/// destroys it at the start of the next Combine.
		/// </summary>
		private SkinnedMeshRenderer m_combinedMeshRenderer;

		private void ClearCombinedRenderer()
		{
			if (m_combinedMeshRenderer != null)
			{
				Resources.UnloadAsset(m_combinedMeshRenderer.sharedMesh);
				Object.DestroyImmediate(m_combinedMeshRenderer.gameObject);
			}
		}

		public void Combine(List<Renderer> p_result = null, bool p_updateWhenOffscreen = false)
		{
			ClearCombinedRenderer();
			Dictionary<Material, List<SkinnedMeshRenderer>> renderersByMaterial = new Dictionary<Material, List<SkinnedMeshRenderer>>();
			SkinnedMeshRenderer[] componentsInChildren = GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach (SkinnedMeshRenderer skinnedMeshRenderer in componentsInChildren)
			{
				// Renderers with several materials or submeshes are skipped because each combine
				// instance reads submesh 0 only.
				if (skinnedMeshRenderer.sharedMaterials.Length != 1)
				{
					Debug.LogWarningFormat("[CharacterMeshCombiner] Character:{0} renderer:{1} sharedMaterials.Length != 1. Skipping...", base.name, skinnedMeshRenderer.name);
				}
				else if (skinnedMeshRenderer.sharedMesh.subMeshCount != 1)
				{
					Debug.LogWarningFormat("[CharacterMeshCombiner] Character:{0} renderer:{1} sharedMesh.subMeshCount != 1. Skipping...", base.name, skinnedMeshRenderer.name);
				}
				else
				{
					Material sharedMaterial = skinnedMeshRenderer.sharedMaterial;
					if (sharedMaterial == null)
					{
						continue;
                    }
                    if (!renderersByMaterial.TryGetValue(sharedMaterial, out List<SkinnedMeshRenderer> value))
					{
						value = new List<SkinnedMeshRenderer>();
						renderersByMaterial.Add(sharedMaterial, value);
					}
					value.Add(skinnedMeshRenderer);
				}
			}
			foreach (Material material in renderersByMaterial.Keys)
			{
				List<SkinnedMeshRenderer> renderers = renderersByMaterial[material];
				// A material used by only one renderer has nothing to merge, so that renderer
				// stays untouched.
				if (renderers.Count <= 1)
				{
					continue;
				}
				CombineInstance[] combineInstances = new CombineInstance[renderers.Count];
				for (int j = 0; j < renderers.Count; j++)
				{
					combineInstances[j] = default(CombineInstance);
					combineInstances[j].mesh = renderers[j].sharedMesh;
					combineInstances[j].subMeshIndex = 0;
					// With TestCombineNow set, the originals are kept, so the combined and the
					// original meshes both remain.
					if (!TestCombineNow)
					{
						Object.Destroy(renderers[j].gameObject);
					}
				}
				Mesh mesh = new Mesh();
				mesh.name = "Combined mesh for " + material.name;
				// mergeSubMeshes yields a single submesh for the one material, and useMatrices
				// false keeps each mesh in its own mesh space without applying its transform.
				mesh.CombineMeshes(combineInstances, mergeSubMeshes: true, useMatrices: false);
				mesh.RecalculateBounds();
				m_combinedMeshRenderer = new GameObject("Combined renderer for " + material.name).AddComponent<SkinnedMeshRenderer>();
				m_combinedMeshRenderer.transform.parent = base.transform;
				m_combinedMeshRenderer.transform.localPosition = Vector3.zero;
				m_combinedMeshRenderer.transform.localRotation = Quaternion.identity;
				m_combinedMeshRenderer.transform.localScale = Vector3.one;
				m_combinedMeshRenderer.sharedMesh = mesh;
				m_combinedMeshRenderer.sharedMaterial = material;
				m_combinedMeshRenderer.receiveShadows = false;
				m_combinedMeshRenderer.shadowCastingMode = ShadowCastingMode.Off;
				m_combinedMeshRenderer.updateWhenOffscreen = p_updateWhenOffscreen;
				m_combinedMeshRenderer.gameObject.layer = LayerMask.NameToLayer("Player");
				Transform boundsTransform = base.transform.Find("_bounds");
				if (boundsTransform != null)
				{
					BoxCollider boundsCollider = boundsTransform.GetComponent<BoxCollider>();
					if (boundsCollider != null)
					{
						Bounds bounds = boundsCollider.bounds;
						// The collider's world-space bounds are turned into this object's local
						// space because localBounds is local.
						bounds.center = base.transform.InverseTransformPoint(bounds.center);
						bounds.extents = base.transform.InverseTransformVector(bounds.extents);
						m_combinedMeshRenderer.localBounds = bounds;
					}
					// The helper object is destroyed after use, so only the first combine on this
					// object can read it.
					Object.Destroy(boundsTransform.gameObject);
				}
				if (p_result != null)
				{
					p_result.Add(m_combinedMeshRenderer);
				}
			}
			Animator animator = GetComponentInParent<Animator>();
			if (animator != null)
			{
				// Rebind makes the Animator pick up the changed set of renderers and transforms.
				animator.Rebind();
			}
		}
	}
}
