// Stand-in for the Unity engine (UnityEngine): Graphic and MaskableGraphic, the base of drawn UI elements (colour, material, alpha fade).
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(CanvasRenderer))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		protected Material m_Material;

		[SerializeField]
		private Color m_Color = Color.white;

		[System.NonSerialized]
		private Coroutine m_Fade;

		public virtual Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		public virtual Material material
		{
			get { return m_Material; }
			set { m_Material = value; }
		}

		public CanvasRenderer canvasRenderer
		{
			get
			{
				var result = GetComponent<CanvasRenderer>();
				if (result == null)
				{
					result = gameObject.AddComponent<CanvasRenderer>();
				}
				return result;
			}
		}

		/// <summary>
		/// Fades the renderer's alpha to the target over the duration, at once when the duration is
		/// zero or the object is inactive.
		/// </summary>
		public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			if (m_Fade != null)
			{
				StopCoroutine(m_Fade);
				m_Fade = null;
			}

			if (duration <= 0f || !gameObject.activeInHierarchy)
			{
				canvasRenderer.SetAlpha(alpha);
				return;
			}
			m_Fade = StartCoroutine(FadeAlpha(canvasRenderer.GetAlpha(), alpha, duration, ignoreTimeScale));
		}

		private IEnumerator FadeAlpha(float from, float to, float duration, bool ignoreTimeScale)
		{
			for (float elapsed = 0f; elapsed < duration; )
			{
				elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				canvasRenderer.SetAlpha(from + (to - from) * Mathf.Clamp01(elapsed / duration));
				yield return null;
			}
			m_Fade = null;
		}
	}

	public abstract class MaskableGraphic : Graphic
	{
	}
}
