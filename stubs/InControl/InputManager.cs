// Stand-in for the InControl input library: the device list; no device is attached here.
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace InControl
{
	public static class InputManager
	{
		static readonly ReadOnlyCollection<InputDevice> devices = new List<InputDevice>().AsReadOnly();

		public static ReadOnlyCollection<InputDevice> Devices
		{
			get { return devices; }
		}
	}
}
