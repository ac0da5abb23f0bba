// Stand-in for the Unity engine (UnityEngine): Application, a standalone player with folders beside the program.
using System;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Reports a standalone player; unlike Unity, OpenURL and CaptureScreenshot only log, opening
	/// nothing and writing no file, and reading a data path creates its folder.
	/// </summary>
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		internal static void RaiseLog(string condition, string stackTrace, LogType type)
		{
			LogCallback handler = logMessageReceived;
			if (handler != null)
				handler(condition, stackTrace, type);
		}

		static string Beside(string folder)
		{
			string path = Path.Combine(AppContext.BaseDirectory, folder);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string dataPath { get { return Beside("Data"); } }
		public static string persistentDataPath { get { return Beside("PersistentData"); } }

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isWebPlayer { get { return false; } }
		public static bool isMobilePlatform { get { return false; } }
		public static string unityVersion { get { return "5.6.0f3"; } }
		public static int targetFrameRate { get; set; } = -1;

		public static RuntimePlatform platform
		{
			get
			{
				if (OperatingSystem.IsWindows())
					return RuntimePlatform.WindowsPlayer;
				return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get
			{
				CultureInfo c = CultureInfo.CurrentUICulture;
				if (!c.IsNeutralCulture && !c.Equals(CultureInfo.InvariantCulture))
					c = c.Parent;
				SystemLanguage language;
				return Enum.TryParse(c.EnglishName, out language) ? language : SystemLanguage.Unknown;
			}
		}

		public static bool HasProLicense() { return true; }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			EngineLoop.RequestQuit();
		}

		public static void CaptureScreenshot(string filename, int superSize = 0) { Debug.Log("Application.CaptureScreenshot: " + filename); }
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		Android = 11,
		LinuxPlayer = 13
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Portuguese = 28,
		Russian = 30,
		Spanish = 34,
		Turkish = 37,
		Unknown = 42
	}
}
