// Stand-in for the Unity engine (UnityEngine): Input, a device with nothing pressed, axes at 0 and no motion.
namespace UnityEngine
{
	public static class Input
	{
		static readonly Gyroscope s_Gyro = new Gyroscope();

		public static bool GetKey(KeyCode key) { return false; }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
		public static bool GetMouseButton(int button) { return false; }
		public static float GetAxis(string axisName) { return 0f; }

		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static Vector2 mouseScrollDelta { get { return Vector2.zero; } }
		public static Vector3 acceleration { get { return Vector3.zero; } }
		public static Gyroscope gyro { get { return s_Gyro; } }
	}
}
