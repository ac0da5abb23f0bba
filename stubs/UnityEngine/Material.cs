// Stand-in for the Unity engine (UnityEngine): Material holding its properties by id, and Shader property ids; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, int> s_ids = new Dictionary<string, int>();

		public static int PropertyToID(string name)
		{
			lock (s_ids)
			{
				int id;
				if (!s_ids.TryGetValue(name, out id))
				{
					id = s_ids.Count + 1;
					s_ids.Add(name, id);
				}
				return id;
			}
		}
	}

	public class Material : Object
	{
		private Dictionary<int, object> m_properties = new Dictionary<int, object>();

		public Shader shader;
		public string[] shaderKeywords = new string[0];

		public Material(Shader shader)
		{
			this.shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			shader = source.shader;
			shaderKeywords = (string[])source.shaderKeywords.Clone();
			m_properties = new Dictionary<int, object>(source.m_properties);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		// With no shader source, a material has the properties that were set on it.
		public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }
		public bool HasProperty(int id) { return m_properties.ContainsKey(id); }

		private T Get<T>(int id)
		{
			object value;
			return m_properties.TryGetValue(id, out value) && value is T ? (T)value : default(T);
		}

		public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
		public void SetFloat(int id, float value) { m_properties[id] = value; }
		public float GetFloat(string name) { return Get<float>(Shader.PropertyToID(name)); }

		public void SetColor(string name, Color value) { SetColor(Shader.PropertyToID(name), value); }
		public void SetColor(int id, Color value) { m_properties[id] = value; }
		public Color GetColor(string name) { return Get<Color>(Shader.PropertyToID(name)); }

		public void SetVector(int id, Vector4 value) { m_properties[id] = value; }

		public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
		public void SetTexture(int id, Texture value) { m_properties[id] = value; }
		public Texture GetTexture(string name) { return Get<Texture>(Shader.PropertyToID(name)); }

		/// <summary>
		/// Stores the offset alone as a Vector2 under the name plus _ST, replacing whatever was
		/// there; in Unity the offset is the zw half of that Vector4, kept beside the tiling in xy.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 value) { m_properties[Shader.PropertyToID(name + "_ST")] = value; }
	}
}
