/*
 * Turns a player's action-set state into input signals once per ManageInput call. The constructor
 * always adds keyboard bindings, and adds controller bindings only when a device is given. CleanUp
 * must run before the module is dropped, since it removes those bindings and destroys the action
 * set. Pass, shoot and special move send separate begin and end signals on press and on release.
 * Tackle, dribble, switch and the UI directions and actions fire on press only, and every signal
 * carries PlayerID.
 */
using static Branevia.SuperstarSoccer.Signals.Input;
using UnityEngine;

namespace Branevia.SuperstarSoccer.Input.Module
{
	public class JoystickInputModule : InputModule
	{
		private SoccerPlayerActions m_actionSet;

		public JoystickInputModule (int p_playerID, InControl.InputDevice p_device) : base (p_playerID, p_device)
		{
			m_actionSet = new SoccerPlayerActions();
			m_actionSet.AddKeyboardMapping ();

			// With a null device only the keyboard mapping is added, and Device is left
			// unassigned.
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
			if (IsActionActive (m_actionSet.Pass, EActionState.OnPress)) {
				Signals.Input.OnPassInputBegin.Dispatch (PlayerID, null);
			}
			if (IsActionActive (m_actionSet.Pass, EActionState.OnRelease)) {
				Signals.Input.OnPassInputEnd.Dispatch (PlayerID, null);
			}

			if (IsActionActive (m_actionSet.Shoot, EActionState.OnPress)) {
				// The shoot direction is the movement value read at the moment of the press,
				// passed through the base class's world-space conversion.
				Signals.Input.OnShootInputBegin.Dispatch (PlayerID, GetDirectionInWorldSpace(GetDirection()));
			}
			if (IsActionActive (m_actionSet.Shoot, EActionState.OnRelease)) {
				Signals.Input.OnShootInputEnd.Dispatch (PlayerID);
			}

			if (IsActionActive (m_actionSet.Tackle, EActionState.OnPress)) {
				Signals.Input.OnTackleInput.Dispatch (PlayerID, Vector3.zero);
			}

			if (IsActionActive (m_actionSet.Dribble, EActionState.OnPress)) {
				Signals.Input.OnDribbleInput.Dispatch (PlayerID);
			}

			if (IsActionActive (m_actionSet.Switch, EActionState.OnPress)) {
				Signals.Input.OnSwitchInput.Dispatch (PlayerID, null);
			}

			if (IsActionActive (m_actionSet.SpecialMove, EActionState.OnPress)) {
				Signals.Input.OnSpecialMoveInputBegin.Dispatch (PlayerID);
			}
			if (IsActionActive (m_actionSet.SpecialMove, EActionState.OnRelease)) {
				Signals.Input.OnSpecialMoveInputEnd.Dispatch (PlayerID);
			}

			#region UI

			// UI signals are checked in the same call as gameplay ones with no mode check, so both
			// groups fire whenever their actions do.
			if (IsActionActive (m_actionSet.MoveUp, EActionState.OnPress)) {
				Signals.Input.OnUIDirection.Dispatch (PlayerID, UIDirection.Up);
			}
			if (IsActionActive (m_actionSet.MoveDown, EActionState.OnPress)) {
				Signals.Input.OnUIDirection.Dispatch (PlayerID, UIDirection.Down);
			}
			if (IsActionActive (m_actionSet.MoveLeft, EActionState.OnPress)) {
				Signals.Input.OnUIDirection.Dispatch (PlayerID, UIDirection.Left);
			}
			if (IsActionActive (m_actionSet.MoveRight, EActionState.OnPress)) {
				Signals.Input.OnUIDirection.Dispatch (PlayerID, UIDirection.Right);
			}

			if (IsActionActive (m_actionSet.UIConfirm, EActionState.OnPress)) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.Confirm);
			}
			if (IsActionActive (m_actionSet.UICancel, EActionState.OnPress)) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.Cancel);
			}
			if (IsActionActive (m_actionSet.UISecondaryA, EActionState.OnPress)) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.SecondaryA);
			}
			if (IsActionActive (m_actionSet.UISecondaryB, EActionState.OnPress)) {
				Signals.Input.OnUIAction.Dispatch (PlayerID, UIAction.SecondaryB);
			}

			#endregion
		}

		public override Vector2 GetDirection ()
		{
			return m_actionSet.Movement.Value;
		}
	}
}
