// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// Values live in a JSON file under Application.persistentDataPath, with int, float and string
	/// sections, and the file is read on first use. Each SetString, each DeleteKey that removes a
	/// key, and DeleteAll rewrite the whole file at once, whereas Unity writes preferences on quit
	/// or on Save.
	/// </summary>
	public static class PlayerPrefs
	{
		// One value per key: an int, a float or a string.
		static Dictionary<string, object> s_Values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (s_Values != null)
					return s_Values;
				s_Values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(FilePath)))
						foreach (JsonProperty section in doc.RootElement.EnumerateObject())
							foreach (JsonProperty p in section.Value.EnumerateObject())
							{
								if (section.Name == "string")
									s_Values[p.Name] = p.Value.GetString();
								else if (section.Name == "int")
									s_Values[p.Name] = p.Value.GetInt32();
								else
									s_Values[p.Name] = p.Value.GetSingle();
							}
				return s_Values;
			}
		}

		static void Set(string key, object value)
		{
			Values[key] = value;
			Save();
		}

		static T Get<T>(string key, T defaultValue)
		{
			object value;
			return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
		}

		public static void SetString(string key, string value) { Set(key, value); }
		public static string GetString(string key) { return Get(key, ""); }
		public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static void DeleteKey(string key)
		{
			if (Values.Remove(key))
				Save();
		}

		public static void DeleteAll()
		{
			Values.Clear();
			Save();
		}

		public static void Save()
		{
			if (s_Values == null)
				return;
			using (FileStream stream = File.Create(FilePath))
			using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
			{
				w.WriteStartObject();
				foreach (string section in new[] { "int", "float", "string" })
				{
					w.WriteStartObject(section);
					foreach (KeyValuePair<string, object> pair in s_Values)
					{
						if (pair.Value is int && section == "int")
							w.WriteNumber(pair.Key, (int)pair.Value);
						else if (pair.Value is float && section == "float")
							w.WriteNumber(pair.Key, (float)pair.Value);
						else if (pair.Value is string && section == "string")
							w.WriteString(pair.Key, (string)pair.Value);
					}
					w.WriteEndObject();
				}
				w.WriteEndObject();
			}
		}
	}
}
