// Stand-in for the InControl input library: a binding to a control of the action set's device.
namespace InControl
{
	public class DeviceBindingSource : BindingSource
	{
		readonly InputControlType controlType;

		public DeviceBindingSource( InputControlType controlType )
		{
			this.controlType = controlType;
		}

		public override float GetValue( InputDevice inputDevice )
		{
			return inputDevice == null ? 0.0f : inputDevice.GetControl( controlType ).Value;
		}

		public override bool GetState( InputDevice inputDevice )
		{
			return inputDevice != null && inputDevice.GetControl( controlType ).IsPressed;
		}
	}
}
