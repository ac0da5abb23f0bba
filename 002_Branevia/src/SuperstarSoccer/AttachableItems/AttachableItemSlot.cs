/*
 * Attachment slot bound to item slot types and slot locations; it adds no members.
 */
using UnityEngine;
using Branevia.Common.Attachments;

namespace Branevia.SuperstarSoccer.AttachableItems
{
	public class AttachableItemSlot : BaseAttachmentSlot<AttachableItemSlotType, AttachebleItemSlotLocation>
	{
	}
}
