// Stand-in for the Unity engine (UnityEngine): Object, the base of engine objects, with Unity's fake null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;
		int m_Id;
		internal bool m_Destroyed;
		string m_Name = "";

		public string name
		{
			get { return GetName(); }
			set { SetName(value); }
		}

		public HideFlags hideFlags { get; set; }

		internal virtual string GetName() { return m_Name; }
		internal virtual void SetName(string value) { m_Name = value; }

		/// <summary>
		/// The id is given on the first call, counting up from 1; Unity gives each object its id
		/// when the object is created.
		/// </summary>
		public int GetInstanceID()
		{
			if (m_Id == 0)
				m_Id = ++s_NextId;
			return m_Id;
		}

		public override int GetHashCode() { return GetInstanceID(); }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object))
				return false;
			return this == (Object)other;
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull)
				return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) { return !(x == y); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Called once when the object is destroyed; engine types release their parts here.
		internal virtual void OnDestroyed() { }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj))
				return;
			EngineLoop.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject)
				((GameObject)obj).DestroyNow();
			else if (obj is Component)
				((Component)obj).DestroyNow();
			else
			{
				obj.m_Destroyed = true;
				obj.OnDestroyed();
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null)
				go.transform.root.m_GameObject.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original); }

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type))
				return o;
			return null;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> list = new List<T>();
			foreach (Object o in FindAll(typeof(T)))
				list.Add((T)o);
			return list.ToArray();
		}

		// Live objects of a type: active scene objects and their components, and created ScriptableObjects.
		static IEnumerable<Object> FindAll(Type type)
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_Destroyed || !go.activeInHierarchy)
					continue;
				if (type.IsInstanceOfType(go))
					yield return go;
				foreach (Component c in go.m_Components.ToArray())
					if (type.IsInstanceOfType(c) && !c.m_Destroyed)
						yield return c;
			}
			foreach (ScriptableObject so in ScriptableObject.s_All.ToArray())
				if (type.IsInstanceOfType(so) && !so.m_Destroyed)
					yield return so;
		}
	}
}
