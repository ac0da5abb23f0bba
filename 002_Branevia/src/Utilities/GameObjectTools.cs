using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branevia.Utilities
{
	public static class GameObjectTools
    {
		/// <summary>
		/// Shared scratch list reused per scene to avoid allocations.
		/// </summary>
		static List<GameObject> m_temporaryObjects = new List<GameObject>();

		/// <summary>
		/// Finds all components of a given type in the hierarchy (including disabled objects)
		/// </summary>
		/// <typeparam name="T">Type of components to find</typeparam>
		/// <param name="p_root">Root object to start the search from</param>
		/// <param name="p_result">List for storing the results</param>
		private static void FindComponentsRecursive<T>(
			Transform p_root,
			List<T> p_result)
			where T : Component
		{
			T component = p_root.GetComponent<T>();
			if (component != null)
				p_result.Add(component);

			// Child count is read once, so children added during the walk are not visited.
			for (int i = 0, in_count = p_root.childCount; i < in_count; ++i)
			{
				Transform child = p_root.GetChild(i);
				FindComponentsRecursive(child, p_result);
			}
		}

		/// <summary>
		/// Finds all components of a given type
		/// </summary>
		/// <typeparam name="T">Type of the components to get</typeparam>
		/// <param name="p_result">Output list of the components</param>
		public static void FindObjectsOfTypeIncludeDisabled<T>(List<T> p_result)
			where T : Component
		{
			for (int si = 0, in_scount = SceneManager.sceneCount; si < in_scount; ++si)
			{
				// Cleared each scene so roots from earlier scenes are not walked twice.
				m_temporaryObjects.Clear();

				Scene scene = SceneManager.GetSceneAt(si);
				scene.GetRootGameObjects(m_temporaryObjects);

				for (int oi = 0, in_ocount = m_temporaryObjects.Count; oi < in_ocount; ++oi)
					FindComponentsRecursive(m_temporaryObjects[oi].transform, p_result);
			}
		}

		/// <summary>
		/// Sets the layer of an object and all of its childs recursively
		/// 
		/// (the layer parameter is the name of the layer, eg. "Player"
		/// </summary>
		public static void MoveToLayerRecursive(this GameObject p_object, string p_layerName)
		{
			// NameToLayer returns -1 for an unknown name, and setting layer -1 is invalid in
			// Unity.
			MoveToLayerRecursive(p_object, LayerMask.NameToLayer(p_layerName));
		}

		/// <summary>
		/// Sets the layer of an object and all of its childs recursively
		/// 
		/// Layer parameter is a Unity Layer index, not a bit mask.
		/// </summary>
		public static void MoveToLayerRecursive(GameObject p_object, int p_layer)
		{
			MoveToLayerRecursive(p_object.transform, p_layer);
		}

		private static void MoveToLayerRecursive(Transform p_transform, int p_layer)
		{
			p_transform.gameObject.layer = p_layer;

			for (int i = 0, in_count = p_transform.childCount; i < in_count; ++i)
			{
				MoveToLayerRecursive(p_transform.GetChild(i), p_layer);
			}
		}
	}
}
