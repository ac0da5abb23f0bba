/*
 * Connects input signals to this player-input component and turns stick movement into a world
 * direction on the pitch. Enabling subscribes its handlers and disabling removes them, so signals
 * reach it only while it is enabled. GetInputDirection maps stick x and y to world x and z. For
 * analog input it also bends that direction toward where the stick points on screen, as seen from
 * the gameplay camera.
 */
using Branevia.SuperstarSoccer.Actor;
using Branevia.SuperstarSoccer.Data;
using Branevia.SuperstarSoccer.Gameplay.Camera;
using static Branevia.SuperstarSoccer.Signals.Input;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Input
{
	public class PlayerInput : BasePlayerInput 
	{
		public bool UseAnalogInput = false;
		/// <summary>
		/// Lerp weight from the raw stick direction toward the camera-projected one: 0.7 moves the
		/// result 70% of the way.
		/// </summary>
		public float AnalogCompensationWeight = 0.7f;
		public float AnalogMinValue = 0.3f;

		private Plane m_groundPlane = new Plane (Vector3.up, 0f);

		protected override void OnEnable ()
		{
			base.OnEnable ();
			ActivateInputScheme ();
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			RemoveCurrentActionListeners ();
		}

		void ActivateInputScheme ()
		{
            // The removal runs first so that a second activation does not add these handlers on
            // top of existing ones.
            RemoveCurrentActionListeners();

			Signals.Input.OnPassInputBegin.AddListener (HandlePassInputBegin);
			Signals.Input.OnPassInputEnd.AddListener(HandlePassInputEnd);
			Signals.Input.OnSwitchInput.AddListener(HandleSwitchInput);

			Signals.Input.OnShootInputBegin.AddListener (HandleShootInputBegin);
			Signals.Input.OnShootInputEnd.AddListener (HandleShootInputEnd);

			Signals.Input.OnChipShotInputBegin.AddListener (HandleChipShootInputBegin);

			Signals.Input.OnTackleActorInput.AddListener(HandleTackleActorInput);
			Signals.Input.OnTackleInput.AddListener(HandleTackleInput);
			Signals.Input.OnDribbleInput.AddListener(HandleDribbleInput);

			Signals.Input.OnSpecialMoveInputBegin.AddListener(HandleSpecialMoveInputBegin);
			Signals.Input.OnSpecialMoveInputEnd.AddListener(HandleSpecialMoveInputEnd);
		}

		void RemoveCurrentActionListeners ()
		{
			Signals.Input.OnPassInputBegin.RemoveListener (HandlePassInputBegin);
			Signals.Input.OnPassInputEnd.RemoveListener(HandlePassInputEnd);
			Signals.Input.OnSwitchInput.RemoveListener(HandleSwitchInput);

			Signals.Input.OnShootInputBegin.RemoveListener (HandleShootInputBegin);
			Signals.Input.OnShootInputEnd.RemoveListener (HandleShootInputEnd);

			Signals.Input.OnChipShotInputBegin.RemoveListener (HandleChipShootInputBegin);

			Signals.Input.OnTackleActorInput.RemoveListener(HandleTackleActorInput);
			Signals.Input.OnTackleInput.RemoveListener(HandleTackleInput);
			Signals.Input.OnDribbleInput.RemoveListener(HandleDribbleInput);

			Signals.Input.OnSpecialMoveInputBegin.RemoveListener(HandleSpecialMoveInputBegin);
			Signals.Input.OnSpecialMoveInputEnd.RemoveListener(HandleSpecialMoveInputEnd);
		}			

		protected override Vector3 GetInputDirection ()
		{
			if (CurrentTarget == null) {
				return Vector3.zero;
			}

			bool isAnalog;
			Vector2 movement = InputManager.GetPlayerMovement(PlayerId, out isAnalog);
			float strength = movement.magnitude;
            Vector3 direction = new Vector3(movement.x, 0, movement.y).normalized;

            // Below 0.01 the stick counts as idle, which also avoids using a direction normalized
            // from a zero vector.
            if (strength < 0.01f)
            {
				return Vector3.zero;

			}

			Vector3 inputPosition = CurrentTarget.transform.position;
			Vector3 screenPosition = GameplayCamera.Camera.WorldToScreenPoint (inputPosition);
            // A point about 5 pixels from the player's screen position along the stick, cast back
            // onto the ground, gives the world direction that looks like the stick direction from
            // this camera. For example, stick (1,0) targets the spot just right of the player on
            // screen.
            Vector3 offsetPosition = screenPosition + (5f*(Vector3)movement); // Offset position to target the right direction
            Ray ray = GameplayCamera.Camera.ScreenPointToRay (offsetPosition);

			float dist;
			Vector3 computedDirection = Vector3.zero;
			// Digital input skips the correction, and Plane.Raycast returns false when the ray
			// misses the y = 0 plane; in both cases the raw direction is kept.
			if (isAnalog && m_groundPlane.Raycast (ray, out dist)) {
				Vector3 worldPoint = ray.origin + dist * ray.direction;
				Vector3 offsetDirection = worldPoint - inputPosition;
				offsetDirection.y = 0;
				computedDirection = Vector3.Lerp(direction, offsetDirection, AnalogCompensationWeight).normalized;
            }
			else {                
				computedDirection = direction;
			}

			// Analog movement
			if (UseAnalogInput) {
				// A strength of 0.5 gives a length of Lerp(0.3, 1, 0.5) = 0.65; Lerp clamps, so a
				// strength above 1 gives 1.
				return computedDirection * Mathf.Lerp (AnalogMinValue, 1f, strength);
			} else {
				return computedDirection;
			}
		}
	}
}
