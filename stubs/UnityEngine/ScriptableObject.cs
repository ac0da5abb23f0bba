// Stand-in for the Unity engine (UnityEngine): ScriptableObject, a data object outside any scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// CreateInstance registers the object and sends Awake, then OnEnable. Destruction sends
	/// OnDisable, then OnDestroy.
	/// </summary>
	public class ScriptableObject : Object
	{
		internal static readonly List<ScriptableObject> s_All = new List<ScriptableObject>();

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.Enable();
			return so;
		}

		internal void Enable()
		{
			s_All.Add(this);
			Messages.Send(this, "Awake");
			Messages.Send(this, "OnEnable");
		}

		internal override void OnDestroyed()
		{
			if (s_All.Remove(this))
			{
				Messages.Send(this, "OnDisable");
				Messages.Send(this, "OnDestroy");
			}
		}
	}
}
