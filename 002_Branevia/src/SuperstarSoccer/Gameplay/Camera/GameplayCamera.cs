using UnityEngine;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Global access to manipulation of the gameplay camera.
	/// </summary>
	public class GameplayCamera : MonoBehaviour 
	{
		public static UnityEngine.Camera Camera;
		private UnityEngine.AudioListener m_audioListener;
		
		private bool m_cameraIsEnabled;
		private bool m_stateApplied;

		#region requests made to this class

		/// <summary>
		/// Stores the camera as a static variable to grant us global access.
		/// </summary>
		void Awake()
		{
			Camera = GetComponent<UnityEngine.Camera>();
			m_audioListener = GetComponent<UnityEngine.AudioListener>();
		}
		
		/// <summary>
		/// LateUpdate is called every frame, if the Behaviour is enabled.
		/// It is called after all Update functions have been called.
		/// </summary>
		void LateUpdate()
		{
			// Any enabled cutscene camera disables the gameplay camera and its audio listener;
			// LateUpdate sees counts updated in this frame's Updates.
			var enable = CutsceneCamera.ActiveCamerasCount == 0;
			// Signals dispatch on the first frame and then only on a change, not every frame.
			if (!m_stateApplied || enable != m_cameraIsEnabled)
			{
				m_stateApplied = true;
				m_cameraIsEnabled = enable;
				if (enable)
				{
					Signals.Environment.OnGameplayCameraActivate.Dispatch();
				}
				else
				{
					Signals.Environment.OnGameplayCameraDeactivate.Dispatch();
				}
							
				if (Camera != null)
				{
					Camera.enabled = enable;
				}

				if (m_audioListener != null)
				{
					m_audioListener.enabled = enable;
				}
			}
		}

		#endregion
	}
}
