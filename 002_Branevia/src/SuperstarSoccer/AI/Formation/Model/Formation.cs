/*
 * Holds a ball position and four character positions with a weight. It can rotate them about the
 * origin, find the nearest free slot, and blend many formations into one by normalized weight.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AI.Formation.Model
{
	[Serializable]
	public class Formation : IComparable<Formation>
	{
		public float Weight;

		public Vector3 BallPosition;
		public Vector3[] CharacterPositions;

		public Formation()
		{
			CharacterPositions	= new Vector3[4];
			BallPosition		= Vector3.zero;
		}

		/// <summary>
		/// For sorting purpose
		/// </summary>
		public int CompareTo(Formation other)
		{
			// Orders by weight, ascending.
			return Weight.CompareTo(other.Weight);
		}

		public void Transform(Quaternion p_rotation)
		{
			// Rotates about the world origin, not about the ball.
			BallPosition = p_rotation * BallPosition;

			for (int i = 0; i < CharacterPositions.Length; ++i)
			{
				CharacterPositions[i] = p_rotation * CharacterPositions[i];
			}
		}

		public int GetClosestPositionIndex(Vector3 p_worldPos, List<bool> p_takenPositions = null)
		{
			float bestDist = Mathf.Infinity;
			// Squared distances keep the same order as true distances without a square root.
			// Returns -1 when every slot is taken; slots beyond the length of p_takenPositions
			// count as free.
			int bestIdx = -1;
			for (int i = 0; i < CharacterPositions.Length; ++i)
			{
				if (p_takenPositions != null && p_takenPositions.Count > i && p_takenPositions[i])
				{
					continue;
				}

				float dist = Vector3.SqrMagnitude(p_worldPos - CharacterPositions[i]);

				if (dist < bestDist)
				{
					bestDist = dist;
					bestIdx = i;
				}
			}

			return bestIdx;
		}

		public static Formation Interpolate(List<Formation> p_formations)
		{
			Formation result = new Formation();
			Interpolate(p_formations, result);

			return result;
		}

		public static void Interpolate(List<Formation> p_formations, Formation p_result)
		{
			float totalWeight = 0;

			for (int i = 0; i < p_formations.Count; ++i)
			{
				totalWeight += p_formations[i].Weight;
			}

			// Weights are normalized to sum to one, so weights 0.2 and 0.6 become 0.25 and 0.75
			// and the blend is an average however the weights are scaled.
			float invTotalWeight = 1f / totalWeight;

			p_result.BallPosition = Vector3.zero;
			for (int j = 0; j < p_result.CharacterPositions.Length; ++j)
			{
				p_result.CharacterPositions[j] = Vector3.zero;
			}

			for (int i = 0; i < p_formations.Count; ++i)
			{
				float normalizedFormationWeight = p_formations[i].Weight * invTotalWeight;

				p_result.BallPosition += p_formations[i].BallPosition * normalizedFormationWeight;

				// Each input needs at least as many positions as the result's four.
				for (int j = 0; j < p_result.CharacterPositions.Length; ++j)
				{
					p_result.CharacterPositions[j] += p_formations[i].CharacterPositions[j] * normalizedFormationWeight;
				}
			}
		}
	}
}
