/*
 * Picks, from the given colliders, the one whose transform is nearest the stored transform's
 * position. The angle parameter is ignored.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Module.Utilities
{
	public class TargetSelectorClosest : ITargetSelector
	{
		private Transform m_transform;
		public TargetSelectorClosest(Transform p_transform)
		{
			m_transform = p_transform;
		}

		public Collider PickTarget(IList<Collider> p_targets, float p_cosAngle)
		{
			var position = m_transform.position;

			Collider bestHitbox = null;
			// Starting at float.MaxValue lets the first collider win. An empty list returns null,
			// and the strict comparison keeps the earlier collider on ties.
			float bestSqrDist = float.MaxValue;
			for (int i = 0; i < p_targets.Count; i++)
			{
				var collider = p_targets[i];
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
