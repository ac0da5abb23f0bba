// Stand-in for the Unity engine (UnityEngine): Canvas and RenderMode, holding how a UI is placed; nothing is drawn.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		[SerializeField]
		private RenderMode m_RenderMode;

		[SerializeField]
		private Camera m_Camera;

		[SerializeField]
		private float m_PlaneDistance = 100f;

		public RenderMode renderMode
		{
			get { return m_RenderMode; }
			set { m_RenderMode = value; }
		}

		public Camera worldCamera
		{
			get { return m_Camera; }
			set { m_Camera = value; }
		}

		public float planeDistance
		{
			get { return m_PlaneDistance; }
			set { m_PlaneDistance = value; }
		}
	}
}
