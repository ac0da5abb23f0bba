using UnityEngine;

namespace Branevia.Common.Attachments
{
	/// <summary>
	/// A place on a character (usually a bone) where item slots of SlotType are attached.
	/// </summary>
	public class BaseAttachmentPoint<TSlotType> : MonoBehaviour
	{
		public TSlotType SlotType;
	}
}
