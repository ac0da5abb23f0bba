// Stand-in for the Unity engine (UnityEngine): Resources, loading from a Resources folder beside the program.
// A text file loads as a TextAsset; a JSON file as a ScriptableObject, or as a prefab holding one data component,
// of the type asked for or named like the file. Anything else (art, models) is missing, so the answer is null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> s_Loaded = new Dictionary<string, Object>();
		static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml", ".fnt" };

		static string Folder { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		static Object Load(string path, Type systemTypeInstance)
		{
			string file = Find(path);
			if (file == null)
				return null;
			string key = file + "|" + systemTypeInstance.FullName;
			Object asset;
			if (s_Loaded.TryGetValue(key, out asset) && asset != null)
				return asset;
			asset = Make(file, systemTypeInstance);
			if (asset != null)
				s_Loaded[key] = asset;
			return asset;
		}

		public static ResourceRequest LoadAsync(string path)
		{
			return LoadAsync(path, typeof(Object));
		}

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			return new ResourceRequest { asset = Load(path, type), isDone = true, progress = 1f };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true, progress = 1f }; }

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> pair in new List<KeyValuePair<string, Object>>(s_Loaded))
				if (ReferenceEquals(pair.Value, assetToUnload))
					s_Loaded.Remove(pair.Key);
		}

		// The file whose name without extension is the path's last part.
		static string Find(string path)
		{
			string full = Path.Combine(Folder, path);
			string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
			if (!Directory.Exists(dir))
				return null;
			string[] files = Directory.GetFiles(dir, name + ".*");
			Array.Sort(files, StringComparer.Ordinal);
			foreach (string f in files)
				if (Path.GetFileNameWithoutExtension(f) == name)
					return f;
			return null;
		}

		static Object Make(string file, Type type)
		{
			string ext = Path.GetExtension(file).ToLowerInvariant(), name = Path.GetFileNameWithoutExtension(file);
			if (Array.IndexOf(s_TextExtensions, ext) < 0)
				return null;
			Type data = null;
			if (ext == ".json" && (typeof(ScriptableObject).IsAssignableFrom(type) || typeof(Component).IsAssignableFrom(type)))
				data = type;
			else if (ext == ".json" && (type == typeof(Object) || type == typeof(GameObject)))
				data = DataType(name);
			if (data == null)
				return type.IsAssignableFrom(typeof(TextAsset)) ? new TextAsset(name, File.ReadAllBytes(file)) : null;
			string json = File.ReadAllText(file);
			if (typeof(ScriptableObject).IsAssignableFrom(data))
			{
				ScriptableObject so = (ScriptableObject)Cloner.NewInstance(data);
				so.name = name;
				JsonUtility.FromJsonOverwrite(json, so);
				so.Enable();
				return type.IsInstanceOfType(so) ? so : null;
			}
			GameObject prefab = new GameObject(name, true);
			Component c = prefab.AddRaw(data);
			JsonUtility.FromJsonOverwrite(json, c);
			return type.IsInstanceOfType(c) ? (Object)c : type.IsInstanceOfType(prefab) ? prefab : null;
		}

		// A ScriptableObject or MonoBehaviour type named like the file.
		static Type DataType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
					if (t != null && t.Name == name && !t.IsAbstract && (typeof(ScriptableObject).IsAssignableFrom(t) || typeof(MonoBehaviour).IsAssignableFrom(t)))
						return t;
			}
			return null;
		}
	}
}
