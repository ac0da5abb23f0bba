// Stand-in for the Unity engine (UnityEngine.VR): VR settings, with no headset present.
namespace UnityEngine.VR
{
	public static class VRSettings
	{
		public static bool enabled;
	}

	public static class VRDevice
	{
		public static bool isPresent { get { return false; } }
	}

	public static class InputTracking
	{
		public static void Recenter()
		{
		}
	}
}
