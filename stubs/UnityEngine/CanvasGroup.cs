// Stand-in for the Unity engine (UnityEngine): CanvasGroup, the alpha and interaction settings of a UI subtree.
namespace UnityEngine
{
	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;

		[SerializeField]
		private bool m_Interactable = true;

		[SerializeField]
		private bool m_IgnoreParentGroups;

		public float alpha
		{
			get { return m_Alpha; }
			set { m_Alpha = value; }
		}

		public bool interactable
		{
			get { return m_Interactable; }
			set { m_Interactable = value; }
		}

		public bool ignoreParentGroups
		{
			get { return m_IgnoreParentGroups; }
			set { m_IgnoreParentGroups = value; }
		}
	}
}
