// Stand-in for the Unity engine (UnityEngine): Collision, what OnCollisionEnter receives.
namespace UnityEngine
{
	public class Collision
	{
		public Collider collider { get; set; }
		public Vector3 impulse { get; set; }
		public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
	}
}
