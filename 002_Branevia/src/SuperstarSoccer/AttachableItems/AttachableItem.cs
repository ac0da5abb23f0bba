/*
 * Attachment root specialized for attachable item slot types and locations.
 */
using Branevia.Common.Attachments;
using UnityEngine;

namespace Branevia.SuperstarSoccer.AttachableItems
{
    public class AttachableItem : BaseAttachmentRoot<AttachableItemSlotType, AttachebleItemSlotLocation>
    {

    }
}
