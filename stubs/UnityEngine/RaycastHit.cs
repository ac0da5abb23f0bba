// Stand-in for the Unity engine (UnityEngine): RaycastHit, what a ray met.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public Collider collider { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}
}
