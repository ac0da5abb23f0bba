// Stand-in for the Unity engine (UnityEngine): AnimationCurve, Hermite segments between keys, constant outside them.
using System;

namespace UnityEngine
{
	/// <summary>
	/// Evaluates Hermite segments between keys and holds the end values outside them; unlike Unity,
	/// it has no wrap modes to loop the curve.
	/// </summary>
	[Serializable]
	public class AnimationCurve
	{
		[SerializeField]
		Keyframe[] m_Curve;

		public AnimationCurve() { m_Curve = new Keyframe[0]; }
		public AnimationCurve(params Keyframe[] keys) { m_Curve = keys; }

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
		{
			float slope = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, slope), new Keyframe(timeEnd, valueEnd, slope, 0f));
		}

		public float Evaluate(float time)
		{
			Keyframe[] k = m_Curve;
			if (k == null || k.Length == 0)
				return 0f;
			if (time <= k[0].time)
				return k[0].value;
			int last = k.Length - 1;
			if (time >= k[last].time)
				return k[last].value;
			int i = 0;
			while (time >= k[i + 1].time)
				i++;
			Keyframe a = k[i], b = k[i + 1];
			float dt = b.time - a.time;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
				return a.value;
			float s = (time - a.time) / dt;
			float s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent
				+ (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}
	}
}
