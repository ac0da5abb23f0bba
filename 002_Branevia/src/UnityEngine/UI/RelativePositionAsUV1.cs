/*
 * Mesh effect that writes each UI vertex's position, mapped to 0–1, into uv1. Vertices are handled
 * in groups of four. Each axis is mapped against that quad's own bounds or, when its Use Global
 * flag is set, against bounds gathered over the whole mesh.
 */
using UnityEngine;

namespace UnityEngine.UI
{
	[AddComponentMenu("UI/Effects/Relative Position As UV1", 16)]
	public class RelativePositionAsUV1 : BaseMeshEffect
	{
        public bool UseGlobalX = false;
        public bool UseGlobalY = true;

	    protected RelativePositionAsUV1()
		{}

		public override void ModifyMesh(VertexHelper vh)
		{
            var vertex = new UIVertex();
            // Global bounds start at 0 rather than at infinity, so they always include the origin.
            // For example, vertices spanning x 10–50 give a global range of 0–50.
            var minX = 0f;
            var minY = 0f;
            var maxX = 0f;
            var maxY = 0f;
            for (var i = 0; i < vh.currentVertCount; i += 1)
            {
                vh.PopulateUIVertex(ref vertex, i);

                minX = Mathf.Min(minX, vertex.position.x);
                minY = Mathf.Min(minY, vertex.position.y);
                maxX = Mathf.Max(maxX, vertex.position.x);
                maxY = Mathf.Max(maxY, vertex.position.y);
            }

            // Each quad's bounds start at the infinities, so its first vertex sets them.
            for (var i = 0; i < vh.currentVertCount; i += 4)
            {
                var quadMinX = float.PositiveInfinity;
                var quadMinY = float.PositiveInfinity;
                var quadMaxX = float.NegativeInfinity;
                var quadMaxY = float.NegativeInfinity;
                
                for (var j = i; j < i + 4; j += 1)
                {
                    vh.PopulateUIVertex(ref vertex, j);

                    quadMinX = Mathf.Min(quadMinX, vertex.position.x);
                    quadMinY = Mathf.Min(quadMinY, vertex.position.y);
                    quadMaxX = Mathf.Max(quadMaxX, vertex.position.x);
                    quadMaxY = Mathf.Max(quadMaxY, vertex.position.y);
                }

                var targetMinX = UseGlobalX ? minX : quadMinX;
                var targetMinY = UseGlobalY ? minY : quadMinY;
                var targetMaxX = UseGlobalX ? maxX : quadMaxX;
                var targetMaxY = UseGlobalY ? maxY : quadMaxY;
                
                for (var j = i; j < i + 4; j += 1)
                {
                    vh.PopulateUIVertex(ref vertex, j);
                    // InverseLerp maps the chosen range to 0–1: in the range 0–50, x 25 gives 0.5,
                    // and a zero-width range gives 0.
                    vertex.uv1 = new Vector2(
                        Mathf.InverseLerp(targetMinX, targetMaxX, vertex.position.x),
                        Mathf.InverseLerp(targetMinY, targetMaxY, vertex.position.y));
                    vh.SetUIVertex(vertex, j);
                }
            }
        }
	}
}
