// Stand-in for the InControl input library: a named device holding its controls.
using System.Collections.Generic;

namespace InControl
{
	public class InputDevice
	{
		readonly Dictionary<InputControlType, InputControl> controls = new Dictionary<InputControlType, InputControl>();

		public InputDevice( string name )
		{
			Name = name;
			RightStick = new TwoAxisInputControl();
		}

		public string Name { get; private set; }

		public TwoAxisInputControl RightStick { get; private set; }

		public InputControl GetControl( InputControlType controlType )
		{
			InputControl control;
			// A missing control is created at rest here, where InControl returns its null control.
			if (!controls.TryGetValue( controlType, out control ))
			{
				control = new InputControl();
				controls.Add( controlType, control );
			}
			return control;
		}
	}
}
