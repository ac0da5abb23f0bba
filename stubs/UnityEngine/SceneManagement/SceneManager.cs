// Stand-in for the Unity engine (UnityEngine.SceneManagement): SceneManager; scenes are not rebuilt, so a loaded scene is empty.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Scenes are records in a list, and a record's position plus one is its handle. Any name
	/// loads, and its build index is its place in first-load order plus one, whereas Unity refuses
	/// names outside the build settings. Loading runs on the engine loop's next frame and adds an
	/// empty scene.
	/// </summary>
	public enum LoadSceneMode
	{
		Single,
		Additive
	}

	public static class SceneManager
	{
		internal sealed class SceneData
		{
			public string name;
			public int buildIndex;
		}

		static readonly List<SceneData> s_All = new List<SceneData>();
		static readonly List<string> s_BuildNames = new List<string>();
		static readonly List<Scene> s_Loaded = new List<Scene>();
		static Scene s_Active;

		internal static readonly Scene DontDestroyScene;

		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		static SceneManager()
		{
			DontDestroyScene = Create("DontDestroyOnLoad", -1);
			s_Active = Create("Untitled", 0);
			s_Loaded.Add(s_Active);
		}

		static Scene Create(string name, int buildIndex)
		{
			s_All.Add(new SceneData { name = name, buildIndex = buildIndex });
			return new Scene(s_All.Count);
		}

		internal static SceneData Data(int handle) { return handle > 0 && handle <= s_All.Count ? s_All[handle - 1] : null; }

		public static int sceneCount { get { return s_Loaded.Count; } }

		public static Scene GetSceneAt(int index) { return s_Loaded[index]; }

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		// The load completes when the next frame starts, as in Unity.
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			AsyncOperation op = new AsyncOperation();
			EngineLoop.Schedule(op, () => Load(sceneName, mode));
			return op;
		}

		static void Load(string name, LoadSceneMode mode)
		{
			if (mode == LoadSceneMode.Single)
			{
				foreach (GameObject go in GameObject.s_All.ToArray())
					if (go.transform.parent == null && go.m_Scene != DontDestroyScene)
						Object.DestroyImmediate(go);
				s_Loaded.Clear();
			}
			if (!s_BuildNames.Contains(name))
				s_BuildNames.Add(name);
			Scene scene = Create(name, s_BuildNames.IndexOf(name) + 1);
			s_Loaded.Add(scene);
			if (mode == LoadSceneMode.Single)
			{
				s_Active = scene;
				Time.levelLoadTime = Time.time;
			}
			UnityAction<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler != null)
				handler(scene, mode);
			foreach (MonoBehaviour b in EngineLoop.Behaviours())
				if (b.m_Live && !b.m_Destroyed)
					Messages.Send(b, "OnLevelWasLoaded", scene.buildIndex, true);
		}
	}
}
