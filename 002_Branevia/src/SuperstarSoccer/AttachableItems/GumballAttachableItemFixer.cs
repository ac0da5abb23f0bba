/*
 * Each frame after Update, this shows ForwardFacingObject when the transform's forward z is at
 * most 0 (so z = 0 counts as forward) and BackwardFacingObject otherwise, calling SetActive only
 * when the state changes.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.AttachableItems
{
	public class GumballAttachableItemFixer : MonoBehaviour
	{
		public GameObject ForwardFacingObject;
		public GameObject BackwardFacingObject;
		void LateUpdate()
		{
			float zFacing = transform.forward.z;
			if(ForwardFacingObject != null && ForwardFacingObject.activeSelf != (zFacing <= 0))
			{
				ForwardFacingObject.SetActive((zFacing <= 0));
			}

			if(BackwardFacingObject != null && BackwardFacingObject.activeSelf != (zFacing > 0))
			{
				BackwardFacingObject.SetActive((zFacing > 0));
			}
		}
	}
}
