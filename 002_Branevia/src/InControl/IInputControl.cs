namespace InControl
{
	/// <summary>
	/// Interface for controls.
	/// </summary>
	public interface IInputControl
	{
		/// <summary>
		/// Determines whether this instance has changed.
		/// </summary>
		/// <value><c>true</c> if this instance has changed; otherwise, <c>false</c>.</value>
		bool HasChanged { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is pressed.
		/// </summary>
		/// <value><c>true</c> if this instance is pressed; otherwise, <c>false</c>.</value>
		bool IsPressed { get; }

		/// <summary>
		/// Gets a value indicating whether this instance was pressed.
		/// </summary>
		/// <value><c>true</c> if this instance was pressed; otherwise, <c>false</c>.</value>
		bool WasPressed { get; }

		/// <summary>
		/// Gets a value indicating whether this instance was released.
		/// </summary>
		/// <value><c>true</c> if this instance was released; otherwise, <c>false</c>.</value>
		bool WasReleased { get; }

		void ClearInputState();
	}
}
