using UnityEngine;

namespace Branevia.Common.Attachments
{
	/// <summary>
	/// A part of an item that goes onto the character's point of the same SlotType. It stays in
	/// the item's hierarchy and follows the point, so the item's layer and lifetime cover it.
	/// </summary>
	public class BaseAttachmentSlot<TSlotType, TLocation> : MonoBehaviour
	{
		public TSlotType SlotType;
		public TLocation Location;

		private Transform m_point;

		/// <summary>
		/// Starts following the point at once; null stops following and leaves the slot where it is.
		/// </summary>
		public void Follow(Transform p_point)
		{
			m_point = p_point;
			LateUpdate();
		}

		// After animation, so the point's pose is final for the frame.
		void LateUpdate()
		{
			if (m_point != null)
			{
				transform.position = m_point.position;
				transform.rotation = m_point.rotation;
			}
		}
	}
}
