using UnityEngine;

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Adjusts the position of the camera depending on the aspect ratio in order to see the entire playing field.
	/// </summary>
	public class CameraAspectCompensation : MonoBehaviour 
	{
		private UnityEngine.Camera m_camera;

		public float MaxAspectRatio = 16.0f/9.0f;

		public float MinAspectRatio = 4.0f/3.0f;

		public float MinAspectRatioZoomOut = 1.0f;

		public float Exponent = 2.0f;
		
		private void LateUpdate()
		{
			if (m_camera == null)
			{
				m_camera = GetComponent<UnityEngine.Camera>();
			}
			
			if (m_camera != null)
			{
				// Aspect at or above MaxAspectRatio gives factor 0 (no pull-back); at or below
				// MinAspectRatio gives 1. With defaults, a 1.5 aspect sits halfway, so factor 0.5,
				// squared to 0.25, times MinAspectRatioZoomOut.
				float aspectRatioFactor = 1.0f - Mathf.InverseLerp(MinAspectRatio, MaxAspectRatio, m_camera.aspect);
				
				float scaleFactor = Mathf.Pow(aspectRatioFactor, Exponent) * MinAspectRatioZoomOut;
				
				// Moves backwards along the parent's forward axis from the parent's position, so
				// the parent must exist and carry the base placement.
				transform.position = transform.parent.position - scaleFactor * transform.parent.forward;
			}
		}
	}
}
