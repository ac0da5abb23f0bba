/*
 * Gives two UI players each a JoystickInputModule tied to the first unclaimed InControl device
 * that isn't a touch device, and calls every module's ManageInput each frame. Claimed devices go
 * into a static list so two modules never get the same device. Disabling cleans up both modules
 * and releases every claim.
 */
namespace Branevia.SuperstarSoccer.Input {
	using Branevia.SuperstarSoccer.Input.Module;

	using InControl;

	using System.Collections.Generic;

	using UnityEngine;

	public class UIInputManager : MonoBehaviour {
		// -------------- Public static properties -----------------
		public static int CurrentPlayer = 0;
		public static bool UseJoystickInput = false;

		// -------------- Private / protected static properties -----------------
		private static Dictionary<int, InputModule> m_modules = new Dictionary<int, InputModule>();
		private static List<InputDevice> m_usedDevices = new List<InputDevice>();

		private void Update() {
			foreach ( var item in m_modules.Keys ) {
				m_modules[item].ManageInput();
			}
		}

		private void OnEnable() {
			// Player 0 claims first, so it gets the earliest free device. With a single gamepad,
			// player 1 is built with a null device.
			m_modules[0] = CreatePlayerInputModule(0);
			m_modules[1] = CreatePlayerInputModule(1);
		}

		private void OnDisable() {
			// m_usedDevices is cleared, so after a disable/enable cycle the previously
			// claimed devices can be taken again.
			m_modules[0].CleanUp();
			m_modules[1].CleanUp();
			m_usedDevices.Clear();
		}

		private InputModule CreatePlayerInputModule(int p_playerID) {
			InputDevice device = GetAvailableInputDevice();
			return new JoystickInputModule(p_playerID, device);
		}

		private bool IsTouchDevice(InputDevice p_device) {
			// A device counts as touch input when its name contains "Touch".
			return p_device != null && p_device.Name.Contains("Touch");
		}

		/// <summary>
		/// Scans the devices in InControl's order, marks the first free non-touch one as claimed
		/// and returns it. Returns null when none is left.
		/// </summary>
		private InputDevice GetAvailableInputDevice() {
			var devices = InControl.InputManager.Devices;
			for ( int i = 0; i < devices.Count; ++i ) {
				if ( !m_usedDevices.Contains(devices[i]) && !IsTouchDevice(devices[i]) ) {
					m_usedDevices.Add(devices[i]);
					return devices[i];
				}
			}
			return null;
		}
	}
}
