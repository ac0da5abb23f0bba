/*
 * Reads a PS4 pad straight from Unity's legacy Input API using fixed joystick button and axis
 * names, with no InControl device. The constructor builds this player's KeyCodes and axis names
 * once. ManageInput then polls key down and key up each frame and dispatches gameplay and UI
 * signals, and GetDirection returns the dead-zoned stick. Per-direction pressed flags make a D-pad
 * UI direction fire once per push rather than every frame.
 */
using static Branevia.SuperstarSoccer.Signals.Input;
using UnityEngine;
using UnityEngine.Assertions;
using System.Collections.Generic;

namespace Branevia.SuperstarSoccer.Input.Module
{
	public class PS4InputModule : InputModule
	{
		/// <summary>
		/// Stick values within 0.3 of centre count as zero; see ApplyDeadZone.
		/// </summary>
		private const float m_deadZone = 0.3f;
		private readonly string m_horizontalAxisName;
		private readonly string m_verticalAxisName;
		private readonly string m_horizontalDPadAxisName;
		private readonly string m_verticalDPadAxisName;
		private readonly KeyCode[] m_buttonCodes = new KeyCode[10];
		private Dictionary<UIDirection, bool> p_directionPressed = new Dictionary<UIDirection, bool>();

		public PS4InputModule(int p_playerID) : base (p_playerID, null)
		{ 			
			// Unity's numbered joystick KeyCodes start at 1, so player 0 gets Joystick1Button0 to
			// Joystick1Button9. An ID with no matching KeyCode name makes Enum.Parse throw.
			int playerIDButton = p_playerID + 1;

			// X Axis = 0
			// Y Axis = 1
			// D_H Axis = 5
			// D_V Axis = 6
			for (int i = 0; i < m_buttonCodes.Length; i++) {
				string code = string.Format ("Joystick{0}Button{1}", playerIDButton, i);
				KeyCode keyCode = (KeyCode)System.Enum.Parse (typeof(KeyCode), code);
				m_buttonCodes [i] = keyCode;
			}

			// These axis names must exist in the project's Input Manager settings for GetAxis to
			// read them.
			m_horizontalAxisName = string.Format ("joystick {0} analog 0", playerIDButton);
			m_verticalAxisName = string.Format ("joystick {0} analog 1", playerIDButton);
			m_horizontalDPadAxisName = string.Format ("joystick {0} analog 5", playerIDButton);
			m_verticalDPadAxisName = string.Format ("joystick {0} analog 6", playerIDButton);
		}

		public override void ManageInput ()
		{
			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [0])) {
				Signals.Input.OnPassInputBegin.Dispatch (PlayerID, null);
			}
			
			if (UnityEngine.Input.GetKeyUp (m_buttonCodes [0])) {
				Signals.Input.OnPassInputEnd.Dispatch (PlayerID, null);
			}

			// In the same frame, button 0 going down raises pass begin, switch and, further on, UI
			// Confirm. Button 1 likewise raises tackle, dribble and UI Cancel.
			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [0])) {
				Signals.Input.OnSwitchInput.Dispatch (PlayerID, null);
			}

			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [1])) {
				Signals.Input.OnTackleInput.Dispatch (PlayerID, Vector3.zero);
			}

			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [1])) {
				Signals.Input.OnDribbleInput.Dispatch (PlayerID);
			}

			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [2])) {
				Signals.Input.OnShootInputBegin.Dispatch (PlayerID, GetDirectionInWorldSpace(GetDirection()));
			}
			
			if (UnityEngine.Input.GetKeyUp (m_buttonCodes [2])) {
				Signals.Input.OnShootInputEnd.Dispatch (PlayerID);
			}

			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [3])) {
				Signals.Input.OnSpecialMoveInputBegin.Dispatch (PlayerID);
			}
			
			if (UnityEngine.Input.GetKeyUp (m_buttonCodes [3])) {
				Signals.Input.OnSpecialMoveInputEnd.Dispatch (PlayerID);
			}

			//---Direction inputs
			float horizontal = UnityEngine.Input.GetAxis (m_horizontalDPadAxisName);
			float vertical = UnityEngine.Input.GetAxis (m_verticalDPadAxisName);
			
			// A D-pad value past ±0.5 counts as a direction: positive vertical is Up and negative
			// horizontal is Left.
			CheckDirection (vertical, 0.5f, UIDirection.Up);
			CheckDirection (vertical, -0.5f, UIDirection.Down);
			CheckDirection (horizontal, -0.5f, UIDirection.Left);
			CheckDirection (horizontal, 0.5f, UIDirection.Right);
			
			//Action Buttons
			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [0])) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.Confirm);
			}
			if (UnityEngine.Input.GetKeyDown (m_buttonCodes [1])) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.Cancel);
			}
			if(UnityEngine.Input.GetKeyDown(m_buttonCodes[3]))
			{
				Signals.Input.OnUIAction.Dispatch(PlayerID, UIAction.SecondaryA);
			}
			if(UnityEngine.Input.GetKeyDown(m_buttonCodes[2]))
			{
				Signals.Input.OnUIAction.Dispatch(PlayerID, UIAction.SecondaryB);
			}
		}

		private void CheckDirection(float p_value, float p_limit, UIDirection p_direction){
			if (!p_directionPressed.ContainsKey (p_direction)) {
				p_directionPressed [p_direction] = false;
			}

			// The limit's sign picks the test: 0.5 needs a value above 0.5, and -0.5 needs one
			// below -0.5.
			bool limitReached = p_limit > 0 ? p_value > p_limit : p_value < p_limit;

			if (limitReached)
			{
				// Only the frame where the limit is first crossed dispatches. Holding at 0.8 keeps
				// the flag true until the value falls back inside the limit.
				if(!p_directionPressed[p_direction])
				{
					Signals.Input.OnUIDirection.Dispatch(PlayerID, p_direction);
				}

				p_directionPressed[p_direction] = true;
			}
			else
			{
				p_directionPressed[p_direction] = false;
			}
		}

		public override Vector2 GetDirection ()
		{
			return new Vector2 (ApplyDeadZone (UnityEngine.Input.GetAxis (m_horizontalAxisName)), -1f * ApplyDeadZone (UnityEngine.Input.GetAxis (m_verticalAxisName)));
		}

		private float ApplyDeadZone (float p_value)
		{
			// Rescales the part beyond the dead zone to 0..1 and keeps the sign. For example, 0.65
			// gives 0.35 / 0.7 = 0.5, -1 gives -1, and 0.2 gives 0.
			return Mathf.Sign (p_value) * Mathf.Clamp01 ((Mathf.Abs (p_value) - m_deadZone)) / (1f - m_deadZone);
		}
	}
}
