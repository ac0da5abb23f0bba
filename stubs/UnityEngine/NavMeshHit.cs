// Stand-in for the Unity engine (UnityEngine): NavMeshHit, the answer of a NavMesh query.
namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
	}
}
