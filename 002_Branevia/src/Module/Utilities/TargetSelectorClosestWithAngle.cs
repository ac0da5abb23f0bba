using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Module.Utilities
{
	/// <summary>
	/// Same nearest pick as TargetSelectorClosest, but skips targets whose dot with forward falls
	/// below p_cosAngle.
	/// </summary>
	public class TargetSelectorClosestWithAngle : ITargetSelector
	{
		private Transform m_transform;
		public TargetSelectorClosestWithAngle(Transform p_transform)
		{
			m_transform = p_transform;
		}

		public Collider PickTarget(IList<Collider> p_targets, float p_cosAngle)
		{
			var position = m_transform.position;
			var forward = m_transform.forward;

			Collider bestHitbox = null;
			float bestSqrDist = float.MaxValue;
			for (int i = 0; i < p_targets.Count; i++)
			{
				var collider = p_targets[i];

				// The offset is normalized, so the dot is the cosine of the angle to forward
				// and does not depend on distance.
				if (Vector3.Dot(forward, (collider.transform.position - position).normalized) < p_cosAngle)
					continue;

				var diff = position - collider.transform.position;
				float newDist = diff.sqrMagnitude;
				if (newDist < bestSqrDist)
				{
					bestHitbox = collider;
					bestSqrDist = newDist;
				}
			}

			return bestHitbox;
		}
	}
}
