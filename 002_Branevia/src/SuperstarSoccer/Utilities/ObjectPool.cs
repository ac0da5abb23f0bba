using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
	/// <summary>
	/// Reuses instances of a prefab instead of instantiating and destroying them. Pools are keyed by
	/// prefab and grow on demand; pooled instances are inactive and kept under a hidden root that
	/// survives scene loads. Spawn hands an instance back still inactive, so the caller sets it up
	/// and then activates it. Recycling an object no pool spawned destroys it.
	/// </summary>
	public static class ObjectPool
	{
		private static Dictionary<GameObject, List<GameObject>> m_pooledObjects = new Dictionary<GameObject, List<GameObject>>();
		private static Dictionary<GameObject, GameObject> m_spawnedObjects = new Dictionary<GameObject, GameObject>();
		private static Transform m_root;

		private static Transform Root
		{
			get
			{
				if (m_root == null)
				{
					GameObject root = new GameObject("ObjectPool");
					GameObject.DontDestroyOnLoad(root);
					m_root = root.transform;
				}
				return m_root;
			}
		}

		public static void CreatePool<T>(T p_prefab, int p_initialPoolSize) where T : Component
		{
			if (p_prefab != null)
				CreatePool(p_prefab.gameObject, p_initialPoolSize);
		}

		/// <summary>
		/// Does nothing when the prefab already has a pool, so callers may ask for it again.
		/// </summary>
		public static void CreatePool(GameObject p_prefab, int p_initialPoolSize)
		{
			if (p_prefab == null || m_pooledObjects.ContainsKey(p_prefab))
				return;

			List<GameObject> pool = new List<GameObject>(p_initialPoolSize);
			for (int i = 0; i < p_initialPoolSize; i++)
			{
				GameObject instance = Object.Instantiate(p_prefab);
				instance.SetActive(false);
				instance.transform.SetParent(Root, false);
				pool.Add(instance);
			}
			m_pooledObjects.Add(p_prefab, pool);
		}

		public static T Spawn<T>(T p_prefab) where T : Component
		{
			return Spawn(p_prefab, null, Vector3.zero, Quaternion.identity);
		}

		public static T Spawn<T>(T p_prefab, Vector3 p_position) where T : Component
		{
			return Spawn(p_prefab, null, p_position, Quaternion.identity);
		}

		public static T Spawn<T>(T p_prefab, Vector3 p_position, Quaternion p_rotation) where T : Component
		{
			return Spawn(p_prefab, null, p_position, p_rotation);
		}

		public static T Spawn<T>(T p_prefab, Transform p_parent, Vector3 p_position) where T : Component
		{
			return Spawn(p_prefab, p_parent, p_position, Quaternion.identity);
		}

		public static T Spawn<T>(T p_prefab, Transform p_parent, Vector3 p_position, Quaternion p_rotation) where T : Component
		{
			if (p_prefab == null)
				return null;
			return Spawn(p_prefab.gameObject, p_parent, p_position, p_rotation).GetComponent<T>();
		}

		public static GameObject Spawn(GameObject p_prefab)
		{
			return Spawn(p_prefab, null, Vector3.zero, Quaternion.identity);
		}

		public static GameObject Spawn(GameObject p_prefab, Transform p_parent)
		{
			return Spawn(p_prefab, p_parent, Vector3.zero, Quaternion.identity);
		}

		/// <summary>
		/// Position and rotation are local to p_parent, or world values when there is no parent.
		/// A prefab without a pool gets an empty one; an empty pool grows by one instance.
		/// </summary>
		public static GameObject Spawn(GameObject p_prefab, Transform p_parent, Vector3 p_position, Quaternion p_rotation)
		{
			if (p_prefab == null)
				return null;
			CreatePool(p_prefab, 0);

			List<GameObject> pool = m_pooledObjects[p_prefab];
			GameObject instance = null;
			// Instances destroyed along with a scene or a parent are dropped.
			while (instance == null && pool.Count > 0)
			{
				instance = pool[pool.Count - 1];
				pool.RemoveAt(pool.Count - 1);
			}
			if (instance == null)
			{
				instance = Object.Instantiate(p_prefab);
				instance.SetActive(false);
			}

			Transform instanceTransform = instance.transform;
			instanceTransform.SetParent(p_parent, false);
			instanceTransform.localPosition = p_position;
			instanceTransform.localRotation = p_rotation;
			m_spawnedObjects[instance] = p_prefab;
			return instance;
		}

		public static void Recycle<T>(T p_object) where T : Component
		{
			if (p_object != null)
				Recycle(p_object.gameObject);
		}

		public static void Recycle(GameObject p_object)
		{
			GameObject prefab;
			if (p_object == null)
				return;
			if (!m_spawnedObjects.TryGetValue(p_object, out prefab))
			{
				Object.Destroy(p_object);
				return;
			}

			m_spawnedObjects.Remove(p_object);
			p_object.SetActive(false);
			p_object.transform.SetParent(Root, false);
			m_pooledObjects[prefab].Add(p_object);
		}

		/// <summary>
		/// Fills p_list (a new list when null) with the instances of p_prefab currently spawned;
		/// the list is cleared first unless p_appendList.
		/// </summary>
		public static List<T> GetSpawned<T>(T p_prefab, List<T> p_list, bool p_appendList) where T : Component
		{
			if (p_list == null)
				p_list = new List<T>();
			if (!p_appendList)
				p_list.Clear();

			GameObject prefab = p_prefab.gameObject;
			foreach (KeyValuePair<GameObject, GameObject> spawned in m_spawnedObjects)
			{
				if (spawned.Value == prefab && spawned.Key != null)
					p_list.Add(spawned.Key.GetComponent<T>());
			}
			return p_list;
		}
	}
}
