/*
 * Maps a point from the x range of m_min..m_max onto its y range by linear interpolation. The
 * default is the unit square.
 */
using UnityEngine;
using System;

namespace Branevia.Common.Utilities
{
	/// <summary>
	/// A Simple utility for linear curves
	/// </summary>
	[Serializable]
	public class LinearStepCurve
	{
		public Vector2 m_min;
		public Vector2 m_max;

		public LinearStepCurve()
		{
			m_min = Vector2.zero;
			m_max = Vector2.one;
		}

		public LinearStepCurve(
			float p_minX, float p_maxX,
			float p_minY, float p_maxY)
		{
			m_min = new Vector2(p_minX, p_minY);
			m_max = new Vector2(p_maxX, p_maxY);
		}

		public float Evaluate(float p_point)
		{
			// InverseLerp clamps to 0..1, so points beyond either x end give that end's y. For
			// example, x 0..10 to y 0..100 maps 5 to 50.
			float ratio = Mathf.InverseLerp(m_min.x, m_max.x, p_point);
			return Mathf.Lerp(m_min.y, m_max.y, ratio);
		}
	}
}
