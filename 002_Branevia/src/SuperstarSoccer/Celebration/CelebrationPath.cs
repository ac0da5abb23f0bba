using UnityEngine;

namespace Branevia.SuperstarSoccer.Celebration
{
	/// <summary>
	/// A run for a scorer through Points, with one camera placement per point that the
	/// CelebrationCamera blends between along the way.
	/// </summary>
	public class CelebrationPath : MonoBehaviour
	{
		public Transform[] Points;

		/// <summary>
		/// Placements only (position, rotation, field of view), one per point.
		/// </summary>
		public Camera[] Cameras;

		public Camera CelebrationCamera;

		public int Length
		{
			get { return Points.Length; }
		}
	}
}
