using UnityEngine;

namespace Branevia.SuperstarSoccer.Utilities
{
	/// <summary>
	/// While enabled, drives a float property of TargetRenderer's material along Curve, over
	/// Duration seconds (repeating when Loop is set). The value the material had on enable is put
	/// back on disable, so an effect lent to another object (a character's material) leaves no
	/// trace. Without a TargetRenderer it does nothing.
	/// </summary>
	public class AnimatedMaterialProperty : MonoBehaviour
	{
		public Renderer TargetRenderer;
		public string PropertyName;
		public AnimationCurve Curve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		public float Duration = 1f;
		public bool Loop;

		private Material m_material;
		private float m_originalValue;
		private float m_time;

		private void OnEnable()
		{
			m_time = 0f;
			m_material = null;
			if (TargetRenderer == null || !TargetRenderer.material.HasProperty(PropertyName))
				return;

			m_material = TargetRenderer.material;
			m_originalValue = m_material.GetFloat(PropertyName);
		}

		private void Update()
		{
			// A renderer assigned after enable is picked up on the next frame.
			if (m_material == null)
			{
				if (TargetRenderer != null)
					OnEnable();
				return;
			}

			m_time += Time.deltaTime;
			float normalizedTime = Duration > 0f ? m_time / Duration : 1f;
			normalizedTime = Loop ? Mathf.Repeat(normalizedTime, 1f) : Mathf.Clamp01(normalizedTime);
			m_material.SetFloat(PropertyName, Curve.Evaluate(normalizedTime));
		}

		private void OnDisable()
		{
			if (m_material != null)
				m_material.SetFloat(PropertyName, m_originalValue);
		}
	}
}
