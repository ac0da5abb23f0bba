// Stand-in for the Unity engine (UnityEngine): NavMesh, a mesh that covers every point; areas from Unity's built-in table.
using System;

namespace UnityEngine
{
	public static class NavMesh
	{
		public const int AllAreas = -1;

		static readonly string[] s_Areas = { "Walkable", "Not Walkable", "Jump" };

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit { position = sourcePosition };
			return true;
		}

		public static int GetAreaFromName(string areaName) { return Array.IndexOf(s_Areas, areaName); }
	}
}
