namespace InControl
{
	/// <summary>
	/// Information about a type
	/// </summary>
	public enum BindingSourceType
	{
		/// <summary>
		/// A type that represents no input.
		/// </summary>
		None,

		/// <summary>
		/// A type of input based on device data.
		/// </summary>
		DeviceBindingSource,

		/// <summary>
		/// A type of input based on keyboard keys.
		/// </summary>
		KeyBindingSource,

		/// <summary>
		/// A type of input based on mouse events.
		/// </summary>
		MouseBindingSource,

		/// <summary>
		/// A type used to make device bindings more flexible.
		/// </summary>
		UnknownDeviceBindingSource
	}
}
