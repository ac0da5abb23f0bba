// Stand-in for the Unity engine (UnityEngine): GameObject, a node of the scene holding components.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal Scene m_Scene;

		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
		/// the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any value is kept here; Unity accepts only layers 0 to 31 and logs an error otherwise.
		/// </summary>
		public int layer { get; set; }

		public GameObject(string name) : this(name, false) { }

		// An asset (a loaded prefab, or a copy being built) is outside every scene and never active.
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			m_IsAsset = asset;
			m_Transform = new Transform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			if (!asset)
				GoLive(SceneManager.GetActiveScene());
		}

		internal void GoLive(Scene scene)
		{
			m_IsAsset = false;
			m_Scene = scene;
			s_All.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_Destroyed)
					return false;
				Transform p = m_Transform.m_Parent;
				return p != null ? p.m_GameObject.activeInHierarchy : !m_IsAsset;
			}
		}

		internal Scene scene { get { return m_Transform.root.m_GameObject.m_Scene; } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed)
				return;
			bool was = activeInHierarchy;
			m_ActiveSelf = value;
			if (was != activeInHierarchy)
				Activate();
		}

		// Tells every script below this object that its activity may have changed.
		internal void Activate()
		{
			foreach (Component c in m_Components.ToArray())
				c.Refresh();
			foreach (Transform child in m_Transform.m_Children.ToArray())
				if (child.m_GameObject.m_ActiveSelf)
					child.m_GameObject.Activate();
		}

		internal void DestroyNow()
		{
			if (m_Destroyed)
				return;
			Release();
			if (m_Transform.m_Parent != null)
				m_Transform.m_Parent.m_Children.Remove(m_Transform);
			m_Transform.m_Parent = null;
		}

		void Release()
		{
			foreach (Component c in m_Components.ToArray())
				c.Release();
			foreach (Transform child in m_Transform.m_Children.ToArray())
				child.m_GameObject.Release();
			m_Destroyed = true;
			s_All.Remove(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (!req.m_Type.IsAbstract && GetComponent(req.m_Type) == null)
					AddComponent(req.m_Type);
			Component c = AddRaw(componentType);
			if (activeInHierarchy)
				c.Refresh();
			return c;
		}

		// Adds a component without sending any message; a Transform subtype replaces the plain Transform.
		internal Component AddRaw(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type.IsInstanceOfType(m_Transform))
					return m_Transform;
				Transform t = (Transform)Activator.CreateInstance(type, true);
				t.m_GameObject = this;
				t.TakeOver(m_Transform);
				m_Components[0] = t;
				m_Transform = t;
				return t;
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed)
					return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T && !c.m_Destroyed)
					list.Add((T)(object)c);
			return list.ToArray();
		}

		// This object and those below it, depth first, skipping inactive ones unless asked.
		IEnumerable<GameObject> Below(bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy)
				yield break;
			yield return this;
			foreach (Transform child in m_Transform.m_Children.ToArray())
				foreach (GameObject go in child.m_GameObject.Below(includeInactive))
					yield return go;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (GameObject go in Below(includeInactive))
			{
				T c = go.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			GetComponentsInChildren(includeInactive, list);
			return list.ToArray();
		}

		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
		{
			results.Clear();
			foreach (GameObject go in Below(includeInactive))
				results.AddRange(go.GetComponents<T>());
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				T c = t.m_GameObject.activeInHierarchy ? t.m_GameObject.GetComponent<T>() : default(T);
				if (c != null)
					return c;
			}
			return default(T);
		}
	}
}
