using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branevia.Common.Attachments
{
	/// <summary>
	/// The root of an attachable item: its slots (children) are put on the matching points of a
	/// character.
	/// </summary>
	public class BaseAttachmentRoot<TSlotType, TLocation> : MonoBehaviour
	{
		private BaseAttachmentSlot<TSlotType, TLocation>[] m_slots;

		/// <summary>
		/// Parents the item to the character and makes every slot follow the character's point of
		/// the same slot type. All or nothing: returns false, attaching nothing, when the item has
		/// no slots or the character lacks a point for one of them.
		/// </summary>
		public bool Attach(Transform p_characterRoot, Enum p_character)
		{
			Detach();

			BaseAttachmentSlot<TSlotType, TLocation>[] slots = GetComponentsInChildren<BaseAttachmentSlot<TSlotType, TLocation>>(true);
			BaseAttachmentPoint<TSlotType>[] points = p_characterRoot.GetComponentsInChildren<BaseAttachmentPoint<TSlotType>>(true);
			Transform[] targets = new Transform[slots.Length];

			for (int i = 0; i < slots.Length; ++i)
			{
				for (int j = 0; j < points.Length && targets[i] == null; ++j)
				{
					if (EqualityComparer<TSlotType>.Default.Equals(points[j].SlotType, slots[i].SlotType))
					{
						targets[i] = points[j].transform;
					}
				}

				if (targets[i] == null)
				{
					Debug.LogWarning("[BaseAttachmentRoot::Attach] " + name + ": " + p_character + " has no point for slot " + slots[i].SlotType);
					return false;
				}
			}

			if (slots.Length == 0)
			{
				Debug.LogWarning("[BaseAttachmentRoot::Attach] " + name + " has no slots");
				return false;
			}

			transform.SetParent(p_characterRoot, false);
			for (int i = 0; i < slots.Length; ++i)
			{
				slots[i].Follow(targets[i]);
			}
			m_slots = slots;
			return true;
		}

		/// <summary>
		/// Stops the slots following the character and unparents the item; does nothing when not
		/// attached.
		/// </summary>
		public void Detach()
		{
			if (m_slots == null)
			{
				return;
			}

			for (int i = 0; i < m_slots.Length; ++i)
			{
				if (m_slots[i] != null)
				{
					m_slots[i].Follow(null);
				}
			}
			m_slots = null;
			transform.SetParent(null, true);
		}
	}
}
