// Stand-in for the Unity engine (UnityEngine): SystemInfo of a desktop with no motion sensors.
namespace UnityEngine
{
	public static class SystemInfo
	{
		public static bool supportsGyroscope { get { return false; } }
		public static bool supportsAccelerometer { get { return false; } }
	}
}
