// Stand-in for the Unity engine (UnityEngine): WWW, reading file:// and jar:file://<dataPath>!/<entry> from disk,
// and http(s):// through HttpClient (GET, or POST of a WWWForm's fields).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>
	/// LoadFromCacheOrDownload ignores the version and caches nothing here, unlike Unity, which
	/// keeps downloaded asset bundles in a cache keyed by version.
	/// </summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient();

		readonly Task<Tuple<byte[], string>> m_Task;

		public WWW(string url) : this(url, (WWWForm)null) { }

		public WWW(string url, WWWForm form)
		{
			this.url = url;
			m_Task = Fetch(url, form);
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get; private set; }
		public bool isDone { get { return m_Task.IsCompleted; } }
		/// <summary>
		/// This gives only 0 or 1, unlike Unity's WWW, which reports fractional download progress
		/// in between.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
		public override bool keepWaiting { get { return !isDone; } }
		public byte[] bytes { get { return m_Task.Result.Item1 ?? new byte[0]; } }
		public string error { get { return m_Task.Result.Item2; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(bytes);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		// Unity's bundle format is not read here, so no bundle is ever loaded.
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose() { }

		static Task<Tuple<byte[], string>> Fetch(string url, WWWForm form)
		{
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				return Http(url, form);
			string path = url;
			if (path.StartsWith("jar:", StringComparison.OrdinalIgnoreCase))
				path = path.Substring(4).Replace("!/", "/");
			if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
				path = Uri.UnescapeDataString(path.Substring(7));
			try
			{
				return Task.FromResult(Tuple.Create(File.ReadAllBytes(path), (string)null));
			}
			catch (Exception e)
			{
				return Task.FromResult(Tuple.Create((byte[])null, "Couldn't open file " + path + ": " + e.Message));
			}
		}

		static async Task<Tuple<byte[], string>> Http(string url, WWWForm form)
		{
			try
			{
				using (HttpResponseMessage response = form != null ? await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)) : await s_Client.GetAsync(url))
				{
					byte[] body = await response.Content.ReadAsByteArrayAsync();
					string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
					return Tuple.Create(body, error);
				}
			}
			catch (Exception e)
			{
				return Tuple.Create((byte[])null, e.Message);
			}
		}
	}

	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
	}
}
