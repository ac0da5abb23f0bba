/*
 * Every frame, edit mode included, sets local z to minus the canvas plane distance divided by its
 * z scale; for example, 100 at scale 0.5 gives -200.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Component
{
	[ExecuteInEditMode]
	public class FixInnerUICameraOffset : MonoBehaviour {
		private Canvas m_canvas;

		void OnEnable(){
			m_canvas = GetComponentInParent<Canvas>();
		}

		void Update()
		{
			float 
				offsetFromCanvas = m_canvas.planeDistance / m_canvas.transform.localScale.z,
				targetPositionZ = -offsetFromCanvas;
			transform.localPosition = new Vector3(0f, 0f, targetPositionZ);
		}
			
	}
}
