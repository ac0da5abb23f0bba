// Stand-in for the InControl input library: what a player action reads its value and state from.
namespace InControl
{
	public abstract class BindingSource : InputControlSource
	{
		public abstract float GetValue( InputDevice inputDevice );
		public abstract bool GetState( InputDevice inputDevice );
	}
}
