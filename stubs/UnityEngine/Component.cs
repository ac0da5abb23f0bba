// Stand-in for the Unity engine (UnityEngine): Component, a part attached to a GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Ties a component to its GameObject, forwarding its name, tag and component lookups there,
	/// and drives a MonoBehaviour's Awake, OnEnable, OnDisable and OnDestroy messages from the
	/// object's activity.
	/// </summary>
	public class Component : Object
	{
		internal GameObject m_GameObject;
		internal bool m_Awoken;
		internal bool m_Live;
		internal bool m_Started;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }

		internal override string GetName() { return m_GameObject != null ? m_GameObject.name : base.GetName(); }
		internal override void SetName(string value)
		{
			if (m_GameObject != null)
				m_GameObject.name = value;
			else
				base.SetName(value);
		}

		internal virtual bool IsEnabled() { return true; }

		// Brings the script's state in line with its object's activity: Awake once, then OnEnable/OnDisable.
		internal void Refresh()
		{
			if (m_Destroyed || !(this is MonoBehaviour))
				return;
			bool active = m_GameObject.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				EngineLoop.Register((MonoBehaviour)this);
				Messages.Send(this, "Awake");
				if (m_Destroyed || !m_GameObject.activeInHierarchy)
					return;
			}
			bool live = active && IsEnabled();
			if (live != m_Live)
			{
				m_Live = live;
				Messages.Send(this, live ? "OnEnable" : "OnDisable");
			}
			if (!active)
				EngineLoop.StopCoroutines((MonoBehaviour)this, null);
		}

		internal void DestroyNow()
		{
			if (m_Destroyed)
				return;
			// Destroying a Transform in this stub destroys its whole GameObject, unlike Unity,
			// which refuses to destroy a Transform and logs an error.
			if (this is Transform)
			{
				m_GameObject.DestroyNow();
				return;
			}
			Release();
			m_GameObject.m_Components.Remove(this);
		}

		// Sends OnDisable and OnDestroy as Unity does and marks the component destroyed.
		internal void Release()
		{
			if (m_Destroyed)
				return;
			if (m_Live)
			{
				m_Live = false;
				Messages.Send(this, "OnDisable");
			}
			if (m_Awoken)
				Messages.Send(this, "OnDestroy");
			m_Destroyed = true;
			if (this is MonoBehaviour)
				EngineLoop.Forget((MonoBehaviour)this);
			OnDestroyed();
		}

		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { m_GameObject.GetComponentsInChildren(includeInactive, results); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }
	}
}
