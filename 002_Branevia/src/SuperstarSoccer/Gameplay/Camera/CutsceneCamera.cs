using UnityEngine;
using strange.extensions.signal.impl;
using Branevia.SuperstarSoccer.Animation;
using Branevia.SuperstarSoccer.Signals;

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Keeps track of UnityEngine.Camera instances that should be taken into account when activating/deactivating GameplayCamera.
	/// </summary>
	public class CutsceneCamera : MonoBehaviour 
	{
		/// <summary>
		/// Shared across all cutscene cameras; GameplayCamera is enabled only while this is zero.
		/// </summary>
		private static int m_activeCamerasCount;
		
		public static int ActiveCamerasCount
		{
			get { return m_activeCamerasCount; }
			private set { m_activeCamerasCount = value; }
		}

		private bool m_active;
		private UnityEngine.Camera m_camera;

		private float m_kickoffTransitionFactor;
		private float m_kickoffTransitionSpeed;
		private float m_defaultFov;

		/// <summary>
		/// Counts only real state changes so repeated calls cannot inflate or underflow the
		/// counter.
		/// </summary>
		private void SetActive(bool p_active)
		{
			if (m_active != p_active)
			{
				m_active = p_active;
				if (m_active)
				{
					ActiveCamerasCount++;
				}
				else
				{
					ActiveCamerasCount--;
				}
			}
		}
		
		/// <summary>
		/// This function is called when the object becomes enabled and active.
		/// </summary>
		void OnEnable()
		{
			CheckState();

			Signals.Environment.OnAnimationSignal.AddListener(HandleAnimationSignal);
		}
		
		/// <summary>
		/// This function is called when the behaviour becomes disabled or inactive.
		/// </summary>
		void OnDisable()
		{
			// Disabling always releases this camera's count, whatever its enabled state was.
			SetActive(false);

			Signals.Environment.OnAnimationSignal.RemoveListener(HandleAnimationSignal);

			m_kickoffTransitionFactor = 0.0f;
			m_kickoffTransitionSpeed = 0.0f;
		}
		
		void HandleAnimationSignal(AnimationSignal p_signal, AnimatorStateInfo p_stateInfo)
		{
			switch (p_signal)
			{
			case AnimationSignal.StartKickoffCameraTransition:
				m_kickoffTransitionFactor = 0.0f;
				m_defaultFov = m_camera.fieldOfView;
				// Remaining time of the current animator state; at normalizedTime 0.75 of a 2 s
				// state, 0.5 s left, so speed 2 per second.
				float duration = (1.0f - p_stateInfo.normalizedTime) * p_stateInfo.length;
				m_kickoffTransitionSpeed = 1.0f / duration;
				break;
			}
		}
		
		/// <summary>
		/// Update is called every frame, if the Behaviour is enabled.
		/// </summary>
		void Update()
		{
			CheckState();
		}

		/// <summary>
		/// LateUpdate is called every frame, after all Update functions have been called.
		/// </summary>
		void LateUpdate()
		{
			// Speed stays zero until the kickoff transition signal arrives, and OnDisable resets
			// it.
			if (m_kickoffTransitionSpeed > 0.001f)
			{
				m_kickoffTransitionFactor = Mathf.Clamp01(m_kickoffTransitionFactor + m_kickoffTransitionSpeed * Time.deltaTime);
				
				// Lerping from the current pose with a growing factor makes the approach ease in
				// and reach the gameplay pose once the factor hits 1.
				transform.position = Vector3.Lerp(transform.position, GameplayCamera.Camera.transform.position, m_kickoffTransitionFactor);
				transform.rotation = Quaternion.Lerp(transform.rotation, GameplayCamera.Camera.transform.rotation, m_kickoffTransitionFactor);
				
				float baseFov;
				if (m_defaultFov != m_camera.fieldOfView)
					baseFov = m_camera.fieldOfView;
				else
					baseFov = m_defaultFov;
				
				// Squared factor keeps the field of view close to its start early in the blend.
				m_camera.fieldOfView = Mathf.Lerp(baseFov, GameplayCamera.Camera.fieldOfView, Mathf.Pow(m_kickoffTransitionFactor, 2.0f));
			}
		}

		private void CheckState()
		{
			if (m_camera == null)
			{
				m_camera = GetComponent<UnityEngine.Camera>();
			}
			
			if (m_camera != null)
			{
				SetActive(m_camera.enabled);
			}
			else
			{
				SetActive(false);
			}
		}
	}
}
