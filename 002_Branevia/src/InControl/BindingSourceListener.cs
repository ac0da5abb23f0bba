/*
 * Declares a contract that pairs Reset with Listen, which returns a BindingSource.
 */
namespace InControl
{
	/// <summary>
	/// Information
	/// </summary>
	public interface BindingSourceListener
	{
		void Reset();
		BindingSource Listen( BindingListenOptions listenOptions, InputDevice device );
	}
}
