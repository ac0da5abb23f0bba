using System.Collections.Generic;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities.Filter
{
	/// <summary>
	/// Smooths a noisy Vector3 (for example accelerometer gravity) by averaging the values added
	/// during the last MaxDeltaTime seconds, each weighted by the time it covered.
	/// </summary>
	public class Vector3Filter
	{
		private struct Sample
		{
			public Vector3 Value;
			public float DeltaTime;
		}

		private Queue<Sample> m_samples = new Queue<Sample>();
		private float m_totalTime;

		public float MaxDeltaTime { get; set; }

		public Vector3Filter(float p_maxDeltaTime)
		{
			MaxDeltaTime = p_maxDeltaTime;
		}

		public void Clear()
		{
			m_samples.Clear();
			m_totalTime = 0f;
		}

		public void AddValue(Vector3 p_value, float p_deltaTime)
		{
			m_samples.Enqueue(new Sample { Value = p_value, DeltaTime = p_deltaTime });
			m_totalTime += p_deltaTime;

			// The newest value is always kept, even when its own time exceeds the window.
			while (m_samples.Count > 1 && m_totalTime - m_samples.Peek().DeltaTime >= MaxDeltaTime)
				m_totalTime -= m_samples.Dequeue().DeltaTime;
		}

		/// <summary>
		/// Zero when no value was added since the last Clear; a plain average when no time passed.
		/// </summary>
		public Vector3 GetFilteredValue()
		{
			Vector3 sum = Vector3.zero;
			foreach (Sample sample in m_samples)
				sum += m_totalTime > 0f ? sample.Value * sample.DeltaTime : sample.Value;

			if (m_samples.Count == 0)
				return Vector3.zero;
			return sum / (m_totalTime > 0f ? m_totalTime : m_samples.Count);
		}
	}
}
