// Stand-in for the InControl input library: keyboard keys, each valued as its UnityEngine.KeyCode.
using UnityEngine;

namespace InControl
{
	/// <summary>
	/// Valued as KeyCode here, unlike InControl's own numbering; KeyBindingSource casts on that.
	/// </summary>
	public enum Key
	{
		Escape = (int)KeyCode.Escape,
		Return = (int)KeyCode.Return,
		A = (int)KeyCode.A,
		D = (int)KeyCode.D,
		I = (int)KeyCode.I,
		J = (int)KeyCode.J,
		K = (int)KeyCode.K,
		L = (int)KeyCode.L,
		S = (int)KeyCode.S,
		W = (int)KeyCode.W,
		X = (int)KeyCode.X,
		Z = (int)KeyCode.Z,
		UpArrow = (int)KeyCode.UpArrow,
		DownArrow = (int)KeyCode.DownArrow,
		LeftArrow = (int)KeyCode.LeftArrow,
		RightArrow = (int)KeyCode.RightArrow,
		Pad0 = (int)KeyCode.Keypad0,
		Pad1 = (int)KeyCode.Keypad1,
		Pad2 = (int)KeyCode.Keypad2,
		Pad3 = (int)KeyCode.Keypad3,
		Pad5 = (int)KeyCode.Keypad5,
		PadEnter = (int)KeyCode.KeypadEnter
	}
}
