using UnityEngine;
using strange.extensions.signal.impl;

namespace Branevia.SuperstarSoccer.Gameplay.Camera
{
	/// <summary>
	/// Global access to manipulation of the gameplay camera.
	/// </summary>
	public class CameraManager : MonoBehaviour 
	{
		private static CameraManager _instance;

		public static Signal OnTargetReached = new Signal();

		public AnimationCurve OverrideTargetMovement;

		private DelaunayCameraMovement _delaunayCamera;

		#region requests made to this class

		/// <summary>
		/// Stores this instance as a static variable to grant us global access.
		/// </summary>
		void Awake()
		{
			_instance = this;
		}

		void Start()
		{
			_delaunayCamera = this.GetComponentInChildren<DelaunayCameraMovement>();
		}
		

		#endregion

		#region public methods
		/// <summary>
		/// Requires Awake and Start to have run on the single instance; the listener is added once
		/// per call and fires OnTargetReached a single time.
		/// </summary>
		public static void MoveToTarget(Transform pTarget)
		{
			_instance._delaunayCamera.SetOverrideTarget(pTarget.position);
			_instance._delaunayCamera.OnOverrideTargetReached.AddOnce(HandleTargetReached);
			
		}

		#endregion

		#region event management
		private static void HandleTargetReached()
		{
			OnTargetReached.Dispatch();
		}	
		#endregion
	}
}
