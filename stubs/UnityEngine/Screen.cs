// Stand-in for the Unity engine (UnityEngine): a fixed 1920x1080 desktop screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static float dpi { get { return 96f; } }
	}
}
