// Stand-in for the Unity engine (UnityEngine): BoxCollider, a box whose world bounds follow its transform.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 e = size * 0.5f;
				Vector3 ex = Abs(transform.TransformVector(new Vector3(e.x, 0f, 0f)));
				Vector3 ey = Abs(transform.TransformVector(new Vector3(0f, e.y, 0f)));
				Vector3 ez = Abs(transform.TransformVector(new Vector3(0f, 0f, e.z)));
				Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
				b.extents = ex + ey + ez;
				return b;
			}
		}

		static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
}
