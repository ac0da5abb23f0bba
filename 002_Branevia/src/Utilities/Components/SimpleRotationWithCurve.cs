/*
 * Spins the object about Axis each frame at a rate that Curve scales over a repeating cycle of
 * Period seconds.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class SimpleRotationWithCurve : MonoBehaviour
	{
		public AnimationCurve Curve = AnimationCurve.Linear(0, 0, 1, 1);
		public float Period = 1.0f;
		public Vector3 Axis;
		public bool UnscaledTime;

		private float m_elapsedTime;

		void Update ()
		{
			float deltaTime;

			if (UnscaledTime)
			{
				deltaTime = Time.unscaledDeltaTime;
			}
			else
			{
				deltaTime = Time.deltaTime;
			}

			// Keeps the clock in 0..Period: with Period 1, 0.9 plus a 0.2 s frame wraps to 0.1.
			// Curve is read in these seconds, so a Period of 2 samples it on 0..2.
			m_elapsedTime = Mathf.Repeat(m_elapsedTime + deltaTime, Period);

			float value = Curve.Evaluate(m_elapsedTime);

			if (UnscaledTime)
			{
				transform.Rotate(Axis * value * Time.unscaledDeltaTime);
			}
			else
			{
				transform.Rotate(Axis * value * Time.deltaTime);
			}
		}
	}
}
