/*
 * In Awake, replaces the renderer's shared material with a copy, so changes to it no longer reach
 * renderers still using the source. With ShareBetweenObjects set, every such object with the same
 * source reuses one copy through a static cache.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Utilities.Components
{
    [RequireComponent(typeof(Renderer))]
	public class InstantiateMaterial : MonoBehaviour {

        public bool ShareBetweenObjects = false;

        /// <summary>
        /// Keyed by source material, and entries are only ever added, so cached copies live as long
        /// as the class.
        /// </summary>
        private static Dictionary<Material, Material> m_instancedMaterials = new Dictionary<Material, Material>();

        void Awake()
        {
            Renderer renderer = GetComponent<Renderer>();

            Material sourceMat = renderer.sharedMaterial;
            Material targetMat;

			if (!ShareBetweenObjects)
			{
            	targetMat = (Material)Material.Instantiate(renderer.sharedMaterial);
			}
			else if (!m_instancedMaterials.TryGetValue(sourceMat, out targetMat))
			{
				targetMat = (Material)Material.Instantiate(renderer.sharedMaterial);
				m_instancedMaterials.Add(sourceMat, targetMat);
			}

            renderer.sharedMaterial = targetMat;
        }
	}
}
