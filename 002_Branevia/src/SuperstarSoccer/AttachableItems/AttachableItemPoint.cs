/*
 * Attachment point bound to item slot types; it adds no members.
 */
using UnityEngine;
using Branevia.Common.Attachments;

namespace Branevia.SuperstarSoccer.AttachableItems
{
	public class AttachableItemPoint : BaseAttachmentPoint<AttachableItemSlotType>
	{
	
	}
}
