// Stand-in for the Unity engine (UnityEngine): Mesh (no vertex data, only its sub-mesh count), CombineInstance and MeshFilter.
namespace UnityEngine
{
	public class Mesh : Object
	{
		public int subMeshCount { get; private set; } = 1;

		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			subMeshCount = mergeSubMeshes ? 1 : combine.Length;
		}

		public void RecalculateBounds()
		{
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
	}

	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
