// Stand-in for the Unity engine (UnityEngine): Time, advanced by EngineLoop a fixed step per frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static bool s_InFixedStep;
		static float s_TimeScale = 1f;

		// The length of one frame in unscaled seconds, as Unity advances time while capturing; a host may change it.
		public static float captureDeltaTime { get; set; } = 1f / 60f;

		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		internal static float fixedTime;
		public static float timeSinceLevelLoad { get { return time - levelLoadTime; } }
		internal static float levelLoadTime;
		public static float realtimeSinceStartup { get { return unscaledTime; } }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float unscaledDeltaTime { get { return captureDeltaTime; } }
		public static float deltaTime { get { return s_InFixedStep ? fixedDeltaTime : captureDeltaTime * s_TimeScale; } }
		public static float smoothDeltaTime { get { return deltaTime; } }

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}
	}
}
