// Stand-in for the Unity engine (UnityEngine): UIVertex, one vertex of a UI mesh.
using System;

namespace UnityEngine
{
	[Serializable]
	public struct UIVertex
	{
		public Vector3 position;
		public Vector2 uv1;
	}
}
