// Stand-in for the Unity engine (UnityEngine): CanvasRenderer, holding the alpha a UI Graphic is drawn with.
namespace UnityEngine
{
	public sealed class CanvasRenderer : Component
	{
		private float m_Alpha = 1f;

		public float GetAlpha()
		{
			return m_Alpha;
		}

		public void SetAlpha(float alpha)
		{
			m_Alpha = alpha;
		}
	}
}
