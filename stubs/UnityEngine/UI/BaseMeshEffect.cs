// Stand-in for the Unity engine (UnityEngine): BaseMeshEffect, the base of components that modify a UI graphic's mesh.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[ExecuteInEditMode]
	public abstract class BaseMeshEffect : UIBehaviour
	{
		protected BaseMeshEffect()
		{
		}

		public abstract void ModifyMesh(VertexHelper vh);
	}
}
