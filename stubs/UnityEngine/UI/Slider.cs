// Stand-in for the Unity engine (UnityEngine): Slider, a value kept between its limits that raises onValueChanged on a change.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float>
		{
		}

		[SerializeField]
		private float m_MinValue = 0f;

		[SerializeField]
		private float m_MaxValue = 1f;

		[SerializeField]
		private bool m_WholeNumbers;

		[SerializeField]
		protected float m_Value;

		[SerializeField]
		private SliderEvent m_OnValueChanged = new SliderEvent();

		public virtual float value
		{
			get { return m_Value; }
			set { Set(value); }
		}

		protected virtual void Set(float input)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_WholeNumbers)
			{
				newValue = Mathf.Round(newValue);
			}

			if (m_Value == newValue)
			{
				return;
			}
			m_Value = newValue;
			if (m_OnValueChanged != null)
			{
				m_OnValueChanged.Invoke(newValue);
			}
		}
	}
}
