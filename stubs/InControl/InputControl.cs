// Stand-in for the InControl input library: one control of a device, pressed from half travel.
namespace InControl
{
	public class InputControl
	{
		public float Value { get; set; }

		public bool IsPressed
		{
			get { return Value >= 0.5f; }
		}
	}
}
