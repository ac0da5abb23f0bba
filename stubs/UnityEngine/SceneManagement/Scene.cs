// Stand-in for the Unity engine (UnityEngine.SceneManagement): Scene, a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// A scene is a one-based handle into SceneManager's list. buildIndex is internal here, unlike
	/// Unity, where it is public.
	/// </summary>
	public struct Scene
	{
		internal readonly int m_Handle;

		internal Scene(int handle) { m_Handle = handle; }

		public string name { get { SceneManager.SceneData d = SceneManager.Data(m_Handle); return d != null ? d.name : null; } }
		internal int buildIndex { get { SceneManager.SceneData d = SceneManager.Data(m_Handle); return d != null ? d.buildIndex : -1; } }

		public void GetRootGameObjects(List<GameObject> rootGameObjects)
		{
			rootGameObjects.Clear();
			foreach (GameObject go in GameObject.s_All)
				if (go.transform.parent == null && go.m_Scene == this)
					rootGameObjects.Add(go);
		}

		public static bool operator ==(Scene lhs, Scene rhs) { return lhs.m_Handle == rhs.m_Handle; }
		public static bool operator !=(Scene lhs, Scene rhs) { return lhs.m_Handle != rhs.m_Handle; }
		public override bool Equals(object other) { return other is Scene && ((Scene)other).m_Handle == m_Handle; }
		public override int GetHashCode() { return m_Handle; }
	}
}
