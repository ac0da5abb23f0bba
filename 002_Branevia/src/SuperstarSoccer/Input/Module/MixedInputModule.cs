using System.Collections.Generic;
using static Branevia.SuperstarSoccer.Signals.Input;
using InControl;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Input.Module
{
	/// <summary>
	/// Combines buttons and touch: a tap passes or switches, a swipe shoots, and two fingers start
	/// a chip shot.
	/// </summary>
	public class MixedInputModule : InputModule
	{
		private SoccerPlayerActions m_actionSet;

		private	bool 					m_isButtonPress;
		private	bool 					m_isButtonHold;
		private BasePlayerInput 		m_input;
		private float 					m_minSwipeDistance;

		/// <summary>
		/// These two lists run in parallel: index i in both always refers to the same finger, so
		/// they must be added to and removed from together.
		/// </summary>
		private List<int> 				m_activeTouchIDs = new List<int>();
		private List<Vector2> 			m_touchStartPosition = new List<Vector2>();

		private bool m_isChargingShot
		{
			get 
			{
				return m_input.CurrentTarget.CurrentAction == CharacterAction.Shoot ||
					m_input.CurrentTarget.CurrentAction == CharacterAction.ShootCharging ||
					m_input.CurrentTarget.CurrentAction == CharacterAction.ShootChargingDuringReceivingPass;
			}
		}

		private bool m_isChipShot
		{
			get 
			{ 
				return m_input.CurrentTarget.CurrentAction == CharacterAction.ChipShot ||
					m_input.CurrentTarget.CurrentAction == CharacterAction.ChipShotHolding;}
		}

		public MixedInputModule (int p_playerID, InControl.InputDevice p_device, BasePlayerInput p_input, float p_minSwipeDistance) : base (p_playerID, p_device)
		{
			m_input = p_input;
			m_minSwipeDistance = p_minSwipeDistance;

			m_actionSet = new SoccerPlayerActions();
			m_actionSet.AddKeyboardMapping ();

			if (p_device != null) {
				m_actionSet.AddControllerMapping ();
				m_actionSet.Device = p_device;
			}
		}

		public override void CleanUp ()
		{
			base.CleanUp ();

			m_actionSet.RemoveKeyboardMapping ();
			m_actionSet.Destroy ();
		}

		public override void ManageInput ()
		{
			// # Do nothing if target is null
			if (m_input.CurrentTarget == null) {
				return;
			}

			// # Actions on Press
			m_isButtonPress = IsActionActive (m_actionSet.Pass, 		EActionState.OnPress) ||
				IsActionActive (m_actionSet.Tackle, 	EActionState.OnPress) ||
				IsActionActive (m_actionSet.Dribble, 	EActionState.OnPress) ||
				IsActionActive (m_actionSet.SpecialMove, EActionState.OnPress);

			// # Actions on Hold
			m_isButtonHold = IsActionActive (m_actionSet.Tackle, EActionState.OnHold) || // Tackle on hold to tackle ground
				IsActionActive (m_actionSet.Dribble, 	EActionState.OnHold) || // Dribble on hold to set free dribble
				IsActionActive (m_actionSet.SpecialMove, EActionState.OnHold); // Super on hold to charge super

			#region Actions on Release

			// # Tackle player if tackle button released and there was no touch
			if (IsActionActive (m_actionSet.Tackle, EActionState.OnRelease) && m_activeTouchIDs.Count == 0) {
				Signals.Input.OnTackleInput.Dispatch (PlayerID, Vector3.zero);
			}

			// # Stop dribbling if dribble button released and there was no touch
			if (IsActionActive (m_actionSet.Dribble, EActionState.OnRelease) && m_activeTouchIDs.Count == 0) {
				Signals.Input.OnDribbleInput.Dispatch (PlayerID);
			}

			// # Special move press
			if (IsActionActive (m_actionSet.SpecialMove, EActionState.OnPress) && m_activeTouchIDs.Count == 0) {				
				Signals.Input.OnSpecialMoveInputBegin.Dispatch (PlayerID);
			}

			// # Special move release
			if (IsActionActive (m_actionSet.SpecialMove, EActionState.OnRelease) && m_activeTouchIDs.Count == 0) {
				Signals.Input.OnSpecialMoveInputEnd.Dispatch (PlayerID);
			}

			#endregion

            #region Touches

            // # Get touches list
            if (!m_isButtonPress)
            {
                for (int i = 0; i < TouchManager.TouchCount; i++)
                {
                    if (TouchManager.Touches[i].phase == TouchPhase.Began)
                    {
                        m_activeTouchIDs.Add(TouchManager.Touches[i].fingerId);
                        m_touchStartPosition.Add(TouchManager.Touches[i].position);
                    }
                }
            }

			// # Start chip shot when two fingers performing input
			if (!m_isChipShot && m_activeTouchIDs.Count >= 2)
			{
				m_input.ResetInput ();
                Signals.Input.OnChipShotInputBegin.Dispatch (PlayerID, m_input.CurrentTarget.transform.forward);
            }

			// # Handle touches
			for (int i = m_activeTouchIDs.Count-1 ; i >= 0; i--) {

				InControl.Touch t = TouchManager.GetTouchByFingerId (m_activeTouchIDs [i]);

				// While a button is held or a chip shot is active, fingers are still tracked and
				// cleared but trigger no tap or swipe.
				if (!m_isChipShot && !m_isButtonHold) {
					// ### Cannot perform into chipshot until the 2nd finger is detected
					HandleTouch (t.phase, m_touchStartPosition [i], t.position);
				}

				// Remove finger if it reached its final state
				if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) {
					m_activeTouchIDs.RemoveAt (i);
					m_touchStartPosition.RemoveAt (i);
				}
			}

			// # Chipshot end if no touch detected
			if (m_isChipShot && m_activeTouchIDs.Count == 0) {
				Signals.Input.OnShootInputEnd.Dispatch (PlayerID);
			}

			#endregion

			m_isButtonPress = false;

		}

		// Handle only conditional touch (pass, switch, shot and chip shot)
		private void HandleTouch(TouchPhase p_phase, Vector2 p_initialPosition, Vector2 p_currentPosition)
		{
			switch (p_phase) 
			{
				case TouchPhase.Began:
					// # Pass if controlling a player possesing a ball
					if (m_input.CurrentTarget.HasBall) {						
						Signals.Input.OnPassInputBegin.Dispatch (PlayerID, null);
					} 
					// # Switch if not controlling a player possesing a ball
					else {
						Signals.Input.OnSwitchInput.Dispatch (PlayerID, null);
					}
					break;
				
				case TouchPhase.Ended:
				case TouchPhase.Canceled:
					// # Finish shot if in chargeshot state
					if (m_isChargingShot) {
						Signals.Input.OnShootInputEnd.Dispatch (PlayerID);
					} 
					// # Finish pass 
					else {					
						Signals.Input.OnPassInputEnd.Dispatch (PlayerID, GetClosestAllyToScreenPosition (p_currentPosition));
					}
					break;

				case TouchPhase.Stationary:
				case TouchPhase.Moved:

					// # Compute distance traveled by touch
					Vector2 movement = p_currentPosition - p_initialPosition;
					// Converts pixels to centimetres: pixels divided by dots per inch gives
					// inches, times 2.54 gives cm. At 326 dpi a 257-pixel drag is about 2 cm.
					float distanceMagnitude = 2.54f * movement.magnitude / Screen.dpi;

					// The charging-shot check makes a long drag start the shot only once, not on
					// every frame it keeps moving.
					if (distanceMagnitude >= m_minSwipeDistance && !m_isChargingShot && !m_isChipShot) {
						m_input.ResetInput ();
                        Signals.Input.OnShootInputBegin.Dispatch (PlayerID, GetDirectionInWorldSpace(GetDirection()));
					}

					break;
			}
		}

		public override Vector2 GetDirection ()
		{
			return m_actionSet.Movement.Value;
		}

		/// <summary>
		/// Projects the touch point onto the ground plane y = 0 and returns the nearest character
		/// to that point.
		/// </summary>
		private Actor.CharacterActor GetClosestAllyToScreenPosition(Vector2 p_screenPosition)
		{
			Ray ray = Camera.main.ScreenPointToRay(p_screenPosition);
			Plane plane = new Plane (Vector3.up, 0f);
			float dist;
			plane.Raycast (ray, out dist);
			Vector3 worldPoint = ray.GetPoint (dist);

			return m_input.GetClosestCharacterToPosition (worldPoint, true);
		}
	}
}
