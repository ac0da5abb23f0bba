namespace InControl
{
	/// <summary>
	/// An input control source is the object that is responsible for obtaining a
	/// value and a state for the containing input control. It can be used to create
	/// single buttons, directional analog controls, static controls, combinations
	/// of buttons or analogs, and whatever else you can imagine.
	/// </summary>
	public interface InputControlSource
	{
		/// <summary>
		/// Value and state come from separate calls, each given the device to read from.
		/// </summary>
		float GetValue( InputDevice inputDevice );
		bool GetState( InputDevice inputDevice );
	}
}
