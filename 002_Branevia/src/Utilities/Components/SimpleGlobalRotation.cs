/*
 * Each LateUpdate turns the attached Rigidbody, which Start requires, by Speed degrees per second
 * about world axes.
 */
using UnityEngine;

namespace Branevia.Utilities.Components
{
	public class SimpleGlobalRotation : MonoBehaviour {

		public Vector3 Speed;
		public bool UnscaledTime;

		private Rigidbody _rigidbody;

    	private Quaternion _lastRotation = Quaternion.identity;

		void Start()
		{
			_rigidbody=GetComponent<Rigidbody>();
			_lastRotation = _rigidbody.rotation;
		}
		
		void LateUpdate () {
			float t = UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
			// Premultiplying applies the step in world space: Speed (0, 90, 0) with a 0.5 s frame
			// adds 45 degrees about world Y.
			_rigidbody.rotation = Quaternion.Euler(Speed * t) * _lastRotation;
			_lastRotation = _rigidbody.rotation;
		}
	}
}
