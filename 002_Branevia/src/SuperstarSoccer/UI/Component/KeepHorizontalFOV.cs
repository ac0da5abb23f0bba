/*
 * Sets the camera's vertical field of view so that the horizontal view stays what the starting
 * field of view showed at ReferenceAspectRatio.
 */
using UnityEngine;

namespace Branevia.SuperstarSoccer.UI.Component
{
	[RequireComponent(typeof(Camera))]
	public class KeepHorizontalFOV : MonoBehaviour {
		public float ReferenceAspectRatio;
		private Camera
			m_camera;
		private float
			m_originalFov, m_lastAspect = -1;

		void Start()
		{
			m_camera = GetComponent<Camera>();
			m_originalFov = m_camera.fieldOfView;
		}

		void Update()
		{
			if (m_lastAspect != m_camera.aspect) {
				// The tangent of the half angle scales inversely with aspect: 60° at reference
				// 16/9 on a 4/3 screen gives mul 0.75 and 0.577/0.75 = 0.770, about 75.2°.
				float 
					aspect = m_camera.aspect,
					mul = aspect/ReferenceAspectRatio,
					targetTanFOV = Mathf.Tan(m_originalFov * 0.5f * Mathf.Deg2Rad),
					matchTanFov = targetTanFOV / mul,
					matchFOV = Mathf.Atan (matchTanFov) * 2f * Mathf.Rad2Deg;
				m_camera.fieldOfView = matchFOV;
			}
		}
	}
}
