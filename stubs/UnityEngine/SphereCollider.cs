// Stand-in for the Unity engine (UnityEngine): SphereCollider, a sphere shape (plain).
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
	}
}
