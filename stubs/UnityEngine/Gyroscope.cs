// Stand-in for the Unity engine (UnityEngine): Gyroscope, a switch that holds its state and reads no motion.
namespace UnityEngine
{
	public class Gyroscope
	{
		public bool enabled { get; set; }
		public Vector3 gravity { get { return Vector3.zero; } }
	}
}
