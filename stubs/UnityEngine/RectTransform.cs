// Stand-in for the Unity engine (UnityEngine): RectTransform, a Transform with a rectangle placed by anchors, pivot and size within its parent's.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		public enum Axis { Horizontal = 0, Vertical = 1 }

		[SerializeField]
		private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);

		[SerializeField]
		private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

		[SerializeField]
		private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		[SerializeField]
		private Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform()
		{
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		private Rect ParentRect
		{
			get
			{
				var parentRect = parent as RectTransform;
				return parentRect != null ? parentRect.rect : new Rect(0f, 0f, 0f, 0f);
			}
		}

		/// <summary>
		/// The rectangle in local space: its size is sizeDelta plus the parent's size between the
		/// anchors, and the pivot sits at the origin.
		/// </summary>
		public Rect rect
		{
			get
			{
				Rect parentRect = ParentRect;
				float width = m_SizeDelta.x + (m_AnchorMax.x - m_AnchorMin.x) * parentRect.width;
				float height = m_SizeDelta.y + (m_AnchorMax.y - m_AnchorMin.y) * parentRect.height;
				return new Rect(-m_Pivot.x * width, -m_Pivot.y * height, width, height);
			}
		}

		// The point in the parent's rectangle between the anchors, weighted by the pivot, that
		// anchoredPosition is measured from.
		private Vector2 AnchorReference
		{
			get
			{
				Rect parentRect = ParentRect;
				return new Vector2(
					parentRect.x + parentRect.width * (m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x),
					parentRect.y + parentRect.height * (m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y));
			}
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 reference = AnchorReference;
				return new Vector2(localPosition.x - reference.x, localPosition.y - reference.y);
			}
			set
			{
				Vector2 reference = AnchorReference;
				localPosition = new Vector3(value.x + reference.x, value.y + reference.y, localPosition.z);
			}
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			Rect parentRect = ParentRect;
			if (axis == Axis.Horizontal)
			{
				m_SizeDelta = new Vector2(size - parentRect.width * (m_AnchorMax.x - m_AnchorMin.x), m_SizeDelta.y);
			}
			else
			{
				m_SizeDelta = new Vector2(m_SizeDelta.x, size - parentRect.height * (m_AnchorMax.y - m_AnchorMin.y));
			}
		}
	}
}
