// Stand-in for the InControl input library: a binding to a keyboard key, read from UnityEngine.Input.
using UnityEngine;

namespace InControl
{
	public class KeyBindingSource : BindingSource
	{
		readonly KeyCode keyCode;

		public KeyBindingSource( Key key )
		{
			keyCode = (KeyCode) key;
		}

		public override float GetValue( InputDevice inputDevice )
		{
			return GetState( inputDevice ) ? 1.0f : 0.0f;
		}

		public override bool GetState( InputDevice inputDevice )
		{
			return UnityEngine.Input.GetKey( keyCode );
		}
	}
}
