/*
 * Moves a Slider toward a target value at Speed units per unscaled second, or sets it at once.
 * Value animates only while the object is active in the hierarchy; otherwise Update would not run,
 * so the value jumps instead.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branevia.SuperstarSoccer.UI.Component
{
	[RequireComponent (typeof (Slider))]
	public class SliderLerp : MonoBehaviour
	{
		public float Speed = 1f;

		public float Value
		{
			set
			{
				if (!gameObject.activeInHierarchy)
					InstantValue = value;
				else
					m_targetValue = value;
			}
		}

		public float InstantValue
		{
			set
			{
				m_slider.value = m_targetValue = value;
			}
		}

		private float m_targetValue;
		private Slider m_sliderCache;
		private Slider m_slider
		{
			get { return m_sliderCache = m_sliderCache == null ? GetComponent<Slider>() : m_sliderCache;}
		}


		public void SetValue(float p_value, bool p_instant = false)
		{
			if (p_instant)
				InstantValue = p_value;
			else
				Value = p_value;
		}
		
		void Update()
		{
			// Unscaled time keeps the slider moving while timeScale is 0. For example, Speed 1
			// covers 0.5 in half a second.
			if(m_slider.value != m_targetValue)
				m_slider.value = Mathf.MoveTowards(m_slider.value, m_targetValue, Speed * Time.unscaledDeltaTime);
		}
	}
}
