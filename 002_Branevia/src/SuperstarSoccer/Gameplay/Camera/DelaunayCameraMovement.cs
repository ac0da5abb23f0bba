/*
 * Places and turns a rig of target cameras by blending authored camera poses stored in
 * triangulated sets, keyed by a follow point. At runtime RuntimeUpdate picks damping and the
 * active set, then UpdateCamera samples each weighted set twice, at the point and mirrored in x,
 * and mixes the two by which side last had the ball. It then blends from the kickoff camera by a
 * ramping factor and writes rotation and lens values at once, while root position is eased
 * separately. In edit mode, Update can preview one set at a chosen transform and restore the rig
 * afterwards. A nonzero override point set through SetOverrideTarget replaces the follow point.
 */
using UnityEngine;
using System.Collections.Generic;
using Branevia.Common.Math.Delaunay.View;
using Branevia.Common.Math.Delaunay;
using Branevia.SuperstarSoccer.Match;
using Branevia.SuperstarSoccer.Signals;
using strange.extensions.signal.impl;

#pragma warning disable 0414

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Computes the interpolation between two gameplay camera setups.
	/// </summary>
	[ExecuteInEditMode]
	public class DelaunayCameraMovement : MonoBehaviour
	{
		public Signal OnOverrideTargetReached = new Signal();

		/// <summary>
		/// UseScaledDeltaTime chooses Time.deltaTime or Time.unscaledDeltaTime for the
		/// root-position easing, so with false the root keeps moving when timeScale is 0.
		/// </summary>
		[System.Serializable]
		public class Parameters
		{
			public float FollowDamping = 4.0f;
			public bool UseScaledDeltaTime = true;
		}
	
		/// <summary>
		/// Its Camera children, inactive ones included, all receive the blended field of view and
		/// clip planes.
		/// </summary>
		public Transform TargetCamerasRoot;
	
		public UnityEngine.Camera KickoffCamera;

		[Header("Delaunay Sets")]
		public DelaunaySetView GameplayCameras;
					 
		public DelaunaySetView CelebrationCameras;

		[Header("Debug view")]
		public bool DoPreview;
		public Transform PreviewBall;
		public DelaunaySetView PreviewDelaunaySet;

		/// <summary>
		/// Forces the celebration camera on regardless of match state.
		/// </summary>
		public bool TestCelebrationCamera = false;

		public Parameters ParametersWhenBallIsLoose = new Parameters();
		public Parameters ParametersWhenBallIsHeld = new Parameters();
		public Parameters ParametersWhenBallIsReset = new Parameters();
		public Parameters ParametersWhenGameIsPaused = new Parameters();

		public float SideSwitchSpeed = 0.5f;
		public float KickoffSwitchSpeed = 1.5f;
		public float DelaunaysTransitionSpeed = 2.0f;
		public float DelayBeforeCelebrationCamera = 1f;
		public float FollowTargetChangeDamping = 2.0f;

		private float m_currentFollowFactor = 1f;
		private float m_celebrationStartTime;
		private bool m_celebrationWasActive = false;
		/// <summary>
		/// Reading this has a side effect: on the frame celebration becomes active it records the
		/// start time. It returns true only after the delay: start 10.0 with delay 1 gives true
		/// once Time.time exceeds 11.0.
		/// </summary>
		private bool m_celebrationCameraActive
		{	
			get
			{	
				bool celebrationActive = Branevia.SuperstarSoccer.Match.MatchController.GoalCelebrationTarget != null
					&& Branevia.SuperstarSoccer.Celebration.CharacterCelebration.CharacterCelebrationActive
						&& CelebrationCameras != null;

				if (!m_celebrationWasActive && celebrationActive)
				{
					m_celebrationStartTime = Time.time;
				}
				m_celebrationWasActive = celebrationActive;

				return (celebrationActive && Time.time - m_celebrationStartTime > DelayBeforeCelebrationCamera) || TestCelebrationCamera;
			}
		}

		private Vector3 m_previousFollowPosition;
		private Transform m_currentFollowTarget;
		private Vector3 m_currentFollowPosition;

		/// <summary>
		/// Reading this has a side effect. On a target change the blend factor restarts at 0 from
		/// the last followed position, then moves toward 1 each read. With
		/// FollowTargetChangeDamping 2 at 60 fps, the first read gives a factor of about 0.033.
		/// </summary>
		private Vector3 m_followPosition
		{
			get
			{		
				Transform _target;
				if (m_celebrationCameraActive && Branevia.SuperstarSoccer.Match.MatchController.GoalCelebrationTarget != null)
				{
					_target = Branevia.SuperstarSoccer.Match.MatchController.GoalCelebrationTarget.transform;
				}
				else
				{
					// The visual ball is followed while it is loose or while the holder is lerping
					// a shot.
					if (Ball.Instance.Owner == null || Ball.Instance.Owner.Actor.PlayerAnimation.IsLerpingShot)
					{
						_target = Ball.Instance.VisualReference;
					}
					else
					{
						_target = Ball.Instance.Owner.transform;
					}
				}

				if (_target != m_currentFollowTarget)
				{
					m_currentFollowFactor = 0f;
					m_previousFollowPosition = m_currentFollowPosition;
					m_currentFollowTarget = _target;
				}

				m_currentFollowFactor = Mathf.Lerp(m_currentFollowFactor, 1f, FollowTargetChangeDamping * Time.deltaTime);
				m_currentFollowPosition = Vector3.Lerp(m_previousFollowPosition, _target.position, m_currentFollowFactor);

				return m_currentFollowPosition;
			}
		}

	
		/// <summary>
		/// Sets the current set in our internal index/weight structures.
		/// </summary>
		/// <param name="p_set">The triangulated set to activate.</param>
		/// <param name="p_snap">If true, the new triangulated set will have full influence (disabling multi-set blending).</param>
		private void SetCameraSet(DelaunaySetView p_set, bool p_snap = false)
		{
			// If p_set is not in the array, m_currentSetIndex keeps its value. With p_snap, the
			// weights become one-hot.
			for (int i = 0; i < m_allCameraSets.Length; ++i)
			{
				if (m_allCameraSets[i] == p_set)
				{
					m_currentSetIndex = i;
				}

				if (p_snap)
				{
					m_allSetWeights[i] = ((m_allCameraSets[i] == p_set) ? 1f : 0f);
				}
			}
		}

		/// <summary>
		/// Switches the current triangulated set.
		/// There can never be two sets with a weight superior to zero.
		/// Setting a new set causes a smooth transition between the old set and the new one.
		/// </summary>
		private void UpdateCameraSets()
		{
			// Weights only change in play mode. The current set gains DelaunaysTransitionSpeed ×
			// dt, clamped to 1, and the others lose that same delta in proportion to their
			// weights, so the total stays constant. Example: speed 2, dt 0.05, current 0.3 becomes
			// 0.4 and a single other set goes from 0.7 to 0.6.
			if(Application.isPlaying)
			{	
				float othersWeightSum = 0f;
				float currentWeightDiff = DelaunaysTransitionSpeed * Time.deltaTime;
				float delta = 0f;
				for (int i = 0; i < m_allCameraSets.Length; ++i)
				{
					if (i != m_currentSetIndex)
					{
						othersWeightSum += m_allSetWeights[i];
					}
					else
					{
						float previousWeight = m_allSetWeights[i];

						// On the first pass all weights are zero, so the current set jumps
						// straight to 1.
						if (m_firstTimeTransition)
						{
							m_allSetWeights[i] = 1f;
							m_firstTimeTransition = false;
						}
						else
						{
							m_allSetWeights[i] = Mathf.Clamp01(m_allSetWeights[i] + currentWeightDiff);
						}

						delta = m_allSetWeights[i] - previousWeight;
					}
				}

				// Redistribution is skipped when the other sets have no weight, which avoids
				// dividing by zero.
				if (othersWeightSum > 0f)
				{
					for (int i = 0; i < m_allCameraSets.Length; ++i)
					{
						if (i != m_currentSetIndex)
						{
							m_allSetWeights[i] -= delta * (m_allSetWeights[i] / othersWeightSum);
						}
					}
				}
			}
		}


		private List<Transform> m_interpolationPoints = new List<Transform>();
		private List<float> m_interpolationWeights = new List<float>();
		private float m_currentSwitchFactor = 0.5f;
		private bool m_firstTimeTransition = true;
	
		/// <summary>
		/// Caches, per interpolation transform, the first Camera found beneath it.
		/// </summary>
		private Dictionary<Transform, UnityEngine.Camera> m_cameras = new Dictionary<Transform, UnityEngine.Camera>();

		private UnityEngine.Camera[] m_targetCameras;

		private bool		m_isPreviewing = false;

		private Vector3		m_originalCameraPosition;
		private Vector3		m_originalCameraEulerAngles;
		private float		m_originalCameraFov;
		private float		m_originalCameraNear;
		private float		m_originalCameraFar;

	
		private bool m_ballWasReset = false;

		private Vector3 m_targetPosition;

		/// <summary>
		/// Index 0 is the gameplay set and index 1 the celebration set. m_allSetWeights is a
		/// parallel array.
		/// </summary>
		private DelaunaySetView[] m_allCameraSets;
		private int m_currentSetIndex;
		private float[] m_allSetWeights;
		private float m_currentKickoffSwitchFactor = 0f;

		/// <summary>
		/// Vector3.zero means no override, so an override at exactly the world origin reads as
		/// none.
		/// </summary>
		private Vector3 _overrideTargetPosition = Vector3.zero;

		#region initialization
		/// <summary>
		/// Awake is called when the script instance is being loaded.
		/// </summary>
		void Awake()
		{
			m_targetCameras = TargetCamerasRoot.GetComponentsInChildren<UnityEngine.Camera>(true);

			m_allCameraSets = new DelaunaySetView[2];
			m_allCameraSets[0] = GameplayCameras;
			m_allCameraSets[1] = CelebrationCameras;

			m_allSetWeights = new float[m_allCameraSets.Length];
		}

		/// <summary>
		/// Start is called just before any of the Update methods is called the first time.
		/// </summary>
		void Start()
		{
			// After snapping to the kickoff pose, every Camera under this object, inactive ones
			// included, and the kickoff camera are disabled. The kickoff camera's transform and
			// lens values are still read as blend sources.
			ResetToKickoffCamera();

			UnityEngine.Camera[] cameras = GetComponentsInChildren<UnityEngine.Camera>(true);
			foreach (var camera in cameras)
			{
				camera.enabled = false;
			}
			KickoffCamera.enabled = false;
		}
		#endregion

		#region unity methods
		private void OnEnable()
		{
			Branevia.SuperstarSoccer.Signals.Match.OnMatchResumed.AddListener(HandleMatchResumed);
			Branevia.SuperstarSoccer.Signals.Match.OnPositionsReset.AddListener(HandlePositionsReset);
		}
		
		private void OnDisable()
		{
			Branevia.SuperstarSoccer.Signals.Match.OnMatchResumed.RemoveListener(HandleMatchResumed);
			Branevia.SuperstarSoccer.Signals.Match.OnPositionsReset.RemoveListener(HandlePositionsReset);
		}
		#endregion
		
		#region event management
		private void HandleMatchResumed()
		{
			m_ballWasReset = false;
		}

		private void HandlePositionsReset()
		{
			m_ballWasReset = true;
		}
		#endregion

		/// <summary>
		/// Rotation and lens are applied at once, but position is only stored as the target that
		/// RuntimeUpdate eases toward. The side mix restarts at its midpoint and the kickoff blend
		/// at 0, so later frames blend outward from the kickoff pose.
		/// </summary>
		private void ResetToKickoffCamera()
		{
			m_targetPosition = KickoffCamera.transform.position;
			this.TargetCamerasRoot.eulerAngles = KickoffCamera.transform.eulerAngles;
	
			SetCameraParameters(KickoffCamera.fieldOfView, KickoffCamera.nearClipPlane, KickoffCamera.farClipPlane);
	
			m_currentSwitchFactor = 0.5f;
			m_currentKickoffSwitchFactor = 0f;
		}

		public void SetOverrideTarget(Vector3 pOverridePosition)
		{
			_overrideTargetPosition = pOverridePosition;
		}

		private void SetCameraParameters(float p_fov, float p_nearClipPlane, float p_farClipPlane)
		{
			for (int i = 0; i < m_targetCameras.Length; ++i)
			{
				m_targetCameras[i].fieldOfView = p_fov;
				m_targetCameras[i].nearClipPlane = p_nearClipPlane;
				m_targetCameras[i].farClipPlane = p_farClipPlane;
			}
		}

		/// <summary>
		/// An interpolation point with no Camera beneath it makes the [0] index throw.
		/// </summary>
		private UnityEngine.Camera GetCamera(Transform p_root)
		{
			UnityEngine.Camera result;
			if (!m_cameras.TryGetValue(p_root, out result))
			{
				result = p_root.GetComponentsInChildren<UnityEngine.Camera>(true)[0];
				m_cameras.Add(p_root, result);
			}
			
			return result;
		}
		
		/// <summary>
		/// With p_flip, the lookup uses the point mirrored in x, and the result is mirrored back.
		/// Negating the quaternion's x and w reflects the rotation across the x = 0 plane.
		/// Rotations are summed as weighted 4-vectors and are not normalised here.
		/// </summary>
		private bool GetInterpolationValues(DelaunaySetView p_delaunaySet, Vector3 p_position, bool p_flip, out Vector3 p_outPosition, out Quaternion p_outRotation, out float p_outFov, out float p_outNear, out float p_outFar)
		{
			if (p_flip)
			{
				p_position.x *= -1.0f;
			}

			p_outPosition = Vector3.zero;
			p_outRotation = Quaternion.identity;
			p_outFov = 0.0f;
			p_outNear = 0.0f;
			p_outFar = 0.0f;

			Vector4 computedRot = new Vector4(0, 0, 0, 0);
			
			m_interpolationPoints.Clear();
			m_interpolationWeights.Clear();
			// When the set reports no result, the outputs stay zero or identity and false is
			// returned.
			if (p_delaunaySet.GetInterpolationValues(p_position, m_interpolationPoints, m_interpolationWeights))
			{
				for (int i = 0; i < m_interpolationPoints.Count; ++i)
				{
					UnityEngine.Camera current = GetCamera(m_interpolationPoints[i]);
					
					float weight = m_interpolationWeights[i];
					
					p_outPosition += weight * current.transform.position;
					p_outFov += weight * current.fieldOfView;
					p_outNear += weight * current.nearClipPlane;
					p_outFar += weight * current.farClipPlane;
					
					Quaternion r = current.transform.rotation;
					computedRot += weight * new Vector4(r.x, r.y, r.z, r.w);
				}
				
				Quaternion result = new Quaternion(computedRot.x, computedRot.y, computedRot.z, computedRot.w);
				p_outRotation = result;
				
				if (p_flip)
				{
					p_outPosition.x *= -1.0f;
					p_outRotation.x *= -1.0f;
					p_outRotation.w *= -1.0f;
				}
				
				return true;
			}
			else
			{
				return false;
			}
		}
	
		private void UpdateCamera(Vector3 p_followPosition, float p_followDamping, DelaunaySetView p_delaunaySet = null)
		{
			// While waiting for kickoff with no celebration, the kickoff pose is held and set
			// weights are not advanced.
			if (Application.isPlaying && Ball.Instance.WaitingForKickoff && !Branevia.SuperstarSoccer.Celebration.CharacterCelebration.CharacterCelebrationActive)
			{
				ResetToKickoffCamera();
				return;
			}
			
			Vector3 circleCenter = p_followPosition;
			
			Vector3 leftPosition;
			Quaternion leftRotation;
			float leftFov;
			float leftNear;
			float leftFar;
			
			Vector3 rightPosition;
			Quaternion rightRotation;
			float rightFov;
			float rightNear;
			float rightFar;

			// 0 selects the unmirrored sample and 1 the mirrored one. At SideSwitchSpeed 0.5, a
			// full swing takes 2 seconds.
			float switchTarget;
			if (MatchController.LastSideWithBall == FieldSide.Left)
			{
				switchTarget = 0f;
			}
			else
			{
				switchTarget = 1f;
			}

			m_currentSwitchFactor = Mathf.MoveTowards(m_currentSwitchFactor, switchTarget, SideSwitchSpeed * Time.deltaTime);

			Vector3 computedPosition = Vector3.zero;
			Vector4 computedRot = new Vector4(0, 0, 0, 0);
			float computedFov = 0.0f;
			float computedNear = 0.0f;
			float computedFar = 0.0f;

			DelaunaySetView[] delaunaySets;
			// A preview samples one set at weight 1; otherwise every set is sampled with its
			// stored weight.
			if(p_delaunaySet != null)
			{
				delaunaySets = new DelaunaySetView[1];
				delaunaySets[0] = p_delaunaySet;
			}
			else
			{
				delaunaySets = m_allCameraSets;
			}

			UpdateCameraSets();
			for (int i = 0; i < delaunaySets.Length; ++i)
			{
				float weight = (p_delaunaySet != null) ? 1f : m_allSetWeights[i];
				
				if (weight > 0.001f)
				{
					bool resultLeft = GetInterpolationValues(delaunaySets[i], circleCenter, false,
					                                         out leftPosition, out leftRotation, out leftFov, out leftNear, out leftFar);
					
					bool resultRight = GetInterpolationValues(delaunaySets[i], circleCenter, true,
					                                          out rightPosition, out rightRotation, out rightFov, out rightNear, out rightFar);
					
					// The set is logged and contributes nothing to this frame's sums.
					if (!resultLeft && !resultRight)
					{
						Debug.LogErrorFormat("[DelaunayCameraMovement::UpdateCamera] Could not find a valid formation for index {0}.", i);
						continue;
					}
					
					// When only one sample succeeded, that sample is used alone.
					float switchFactor = m_currentSwitchFactor;
					if (!resultRight)
					{
						switchFactor = 0.0f;
					}
					else if (!resultLeft)
					{
						switchFactor = 1.0f;
					}
					
					computedPosition += weight * Vector3.Lerp(leftPosition, rightPosition, switchFactor);
					Quaternion rot = Quaternion.Lerp(leftRotation, rightRotation, switchFactor);
					computedRot += weight * new Vector4(rot.x, rot.y, rot.z, rot.w);
					computedFov += weight * Mathf.Lerp(leftFov, rightFov, switchFactor);
					computedNear += weight * Mathf.Lerp(leftNear, rightNear, switchFactor);
					computedFar += weight * Mathf.Lerp(leftFar, rightFar, switchFactor);
				}
			}
			
			Quaternion result = new Quaternion(computedRot.x, computedRot.y, computedRot.z, computedRot.w);
			
			if (Application.isPlaying)
			{
				// The blend away from the kickoff pose ramps at KickoffSwitchSpeed per second; 1.5
				// reaches full in about 0.67 s. Edit mode uses the computed pose directly.
				m_currentKickoffSwitchFactor = Mathf.MoveTowards(m_currentKickoffSwitchFactor, 1.0f, KickoffSwitchSpeed * Time.deltaTime);
			}
			else
			{
				m_currentKickoffSwitchFactor = 1.0f;
			}
			
			m_targetPosition = Vector3.Lerp(KickoffCamera.transform.position, computedPosition, m_currentKickoffSwitchFactor);
			TargetCamerasRoot.rotation = Quaternion.Lerp(KickoffCamera.transform.rotation, result, m_currentKickoffSwitchFactor);
			
			float fov = Mathf.Lerp(KickoffCamera.fieldOfView, computedFov, m_currentKickoffSwitchFactor);
			float near = Mathf.Lerp(KickoffCamera.nearClipPlane, computedNear, m_currentKickoffSwitchFactor);
			float far = Mathf.Lerp(KickoffCamera.farClipPlane, computedFar, m_currentKickoffSwitchFactor);
			SetCameraParameters(fov, near, far);
		}
	
		private void RuntimeUpdate()
		{
			Parameters _param;
			// Priority runs override, then reset, then loose ball, then held ball.
			if (_overrideTargetPosition != Vector3.zero)
			{
				_param = ParametersWhenGameIsPaused;
			}
			else if (m_ballWasReset)
			{
				_param = ParametersWhenBallIsReset;
			}
			else if (Ball.Instance.Owner == null)
			{
				_param = ParametersWhenBallIsLoose;
			}
			else
			{
				_param = ParametersWhenBallIsHeld;
			}

			// The celebration set is chosen without snapping, so weights cross-fade in. Returning
			// to gameplay snaps at once.
			if (m_celebrationCameraActive)
			{
				SetCameraSet(CelebrationCameras);
			}
			else
			{
				SetCameraSet(GameplayCameras, true);
			}
			
			// m_followPosition is read only without an override, so its target-change easing
			// pauses meanwhile.
			UpdateCamera((_overrideTargetPosition != Vector3.zero)? _overrideTargetPosition : m_followPosition, _param.FollowDamping);
			
			float dt = _param.UseScaledDeltaTime ? Time.deltaTime : Time.unscaledDeltaTime;
			
			// Example: FollowDamping 4 with dt 0.02 closes 8% of the gap per frame.
			Vector3 position = Vector3.Lerp(TargetCamerasRoot.position, m_targetPosition, _param.FollowDamping * dt);
			
			TargetCamerasRoot.position = position;
			

		}
		
		/// <summary>
		/// Stores the root pose and the first child camera's lens only on entry, so EndPreview can
		/// restore them.
		/// </summary>
		private void StartPreview()
		{
			if (!m_isPreviewing)
			{
				m_originalCameraPosition = TargetCamerasRoot.position;
				m_originalCameraEulerAngles = TargetCamerasRoot.eulerAngles;
				m_originalCameraFov = TargetCamerasRoot.GetComponentInChildren<UnityEngine.Camera>().fieldOfView;
				m_originalCameraNear = TargetCamerasRoot.GetComponentInChildren<UnityEngine.Camera>().nearClipPlane;
				m_originalCameraFar = TargetCamerasRoot.GetComponentInChildren<UnityEngine.Camera>().farClipPlane;
				
				m_isPreviewing = true;
			}
		}
		
		private void EndPreview()
		{
			if (m_isPreviewing)
			{
				TargetCamerasRoot.position = m_originalCameraPosition;
				TargetCamerasRoot.eulerAngles = m_originalCameraEulerAngles;
				SetCameraParameters(m_originalCameraFov, m_originalCameraNear, m_originalCameraFar);
				
				m_isPreviewing = false;
			}
		}
		
		/// <summary>
		/// Update is called once per frame
		/// </summary>
		void Update() 
		{
			// Outside play mode the preview places the root directly at the computed target, with
			// no easing.
			if (!Application.isPlaying)
			{
				if (DoPreview && PreviewBall != null && PreviewDelaunaySet != null)
				{
					StartPreview();
					UpdateCamera(PreviewBall.position, 0f, PreviewDelaunaySet);
					TargetCamerasRoot.position = m_targetPosition;
				}
				else
				{
					EndPreview();
				}
				return;
			}

			RuntimeUpdate();
		}
	}
}
